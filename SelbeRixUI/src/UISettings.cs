using SelbeRix.Utils;
using UnityEngine;

namespace SelbeRix.UI
{
    public class UISettings : MonoSingleton<UISettings>
    {
        /// <summary>
        /// The icon of a grid item that has none; a blank placeholder sprite.
        /// </summary>
        public Sprite itemIconStandard = new Sprite("itemIconStandard");
    }
}
