/*
 * Specializes the generic database base to CaravanAsset and adds no behavior of its own.
 */
using elbeRo;
using elbeRo.Database;

namespace Caravan
{
    public class CaravanDatabase : AbstractDatabase<CaravanAsset>
    {
        public CaravanDatabase() { }
    } // CaravanDatabase
} // namespace Caravan
