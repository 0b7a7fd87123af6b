using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.UI
{
    /// <summary>
    /// The back key hides the bar at once when allowed directly, else once cancelTime has passed
    /// since it was shown.
    /// </summary>
    public class UILoadingBar : UIViewBase
    {
        private float _cancelTime;
        private bool _allowAndroidBackCancelDirectly;
        private float _shownTime;

        public override void OnLoad(object args)
        {
            base.OnLoad(args);
            var param = args as IDictionary<string, object>;
            if (param != null)
            {
                _cancelTime = Convert.ToSingle(param["cancelTime"]);
                _allowAndroidBackCancelDirectly = (bool)param["allowAdrbackCancelDirectly"];
            }
            _shownTime = Time.unscaledTime;
        }

        void OnAndroidBack()
        {
            if (_allowAndroidBackCancelDirectly || Time.unscaledTime - _shownTime >= _cancelTime)
                viewManager.HideLoadingBar();
        }
    }
}
