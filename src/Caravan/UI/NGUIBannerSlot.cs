/*
 * Shows a banner through an NGUI UI2DSprite found on the same object, and forwards NGUI click
 * messages to the base BannerClicked.
 */
using Caravan;
using Caravan.Extensions;
using Zallelia.Dbtool.Client;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI
{
    public class NGUIBannerSlot : BannerSlot
    {
        private UI2DSprite sprite;
        /// <summary>
        /// Looked up on first use and cached; later calls reuse the cached component.
        /// </summary>
        private UI2DSprite Sprite
        {
            get
            {
                if (!sprite)
                {
                    sprite = gameObject.GetComponent<UI2DSprite>();
                }
                return sprite;
            }
        }

        protected override Color GetImageColor()
        {
            return Sprite.color;
        }

        protected override void SetImageColor(Color color)
        {
            Sprite.color = color;
        }

        /// <summary>
        /// Keeps the current sprite color when swapping the image.
        /// </summary>
        protected override void SetSprite(Sprite sprite)
        {
            Sprite.ApplySprite(sprite, Sprite.color);
        }

        void OnClick()
        {
            BannerClicked();
        }
    }
}
