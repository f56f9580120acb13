/*
 * Project-level base for id assets. It adds an inspector flag, Unique, which defaults to true and
 * which subclasses may override.
 */
using elbeRo.Database;
using UnityEngine;

namespace Caravan
{
    public abstract class IdAsset : elbeRo.Database.IdAsset
    {
        #region Constructors

        protected IdAsset()
        {
        }

        #endregion // Constructors

        [SerializeField]
        private bool unique = true;

        #region Properties
        
        public virtual bool Unique
        {
            get { return unique; }
        }
        
        #endregion // Properties
    }
}
