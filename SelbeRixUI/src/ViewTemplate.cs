using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.UI
{
    /// <summary>
    /// A view's template by name; cache keeps a closed view for the next open, and sortingOrder
    /// places dialogs and HUDs.
    /// </summary>
    [Serializable]
    public class ViewTemplate
    {
        public string name;
        public RectTransform value;
        public bool cache;
        public int sortingOrder;
    }

    [Serializable]
    public class ViewTemplateList
    {
        public List<ViewTemplate> viewTemplates = new List<ViewTemplate>();
    }
}
