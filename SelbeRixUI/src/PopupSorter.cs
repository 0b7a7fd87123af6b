/*
 * Keeps a set of RectTransforms grouped by integer sorting layer, each with an order value, and
 * reparents them into one container. Sort then rewrites their sibling indices so that, in Unity
 * UI, higher layers and higher orders are placed later and draw on top. The shared _layers list is
 * the only state; each layer's list keeps a natural (insertion) order that breaks ties between
 * equal orders. Sort also drops items whose transform is destroyed or no longer under the
 * container.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelbeRix.UI {
    public class PopupSorter {
        private RectTransform _container;

        /// <summary>
        /// Layers are appended as created, so this list is only ordered by value after Sort runs.
        /// </summary>
        private List<PopupLayer> _layers = new List<PopupLayer>();

        public PopupSorter(RectTransform container) {
            _container = container;
        }

        /// <summary>
        /// Returns null when no layer has this id.
        /// </summary>
        private PopupLayer GetLayer(int layerId) {
            return _layers.Find(delegate(PopupLayer layer) {
                return layer.value == layerId;
            });
        }

        /// <summary>
        /// Returns null when t is not registered in any layer.
        /// </summary>
        private PopupItem GetPopupItem(RectTransform t) {
            int layerIndex = -1;
            int itemIndex = -1;
            TransformIndexOf(t, out layerIndex, out itemIndex);
            if (layerIndex > -1 && itemIndex > -1)
            {
                return _layers[layerIndex].items[itemIndex];
            }
            return null;
        }

        /// <summary>
        /// Linear scan over every layer. Both indices stay -1 when t is not found, and layerIndex
        /// is set only once a matching item is found in that layer.
        /// </summary>
        private void TransformIndexOf(RectTransform t, out int layerIndex, out int itemIndex) {
            layerIndex = -1;
            itemIndex = -1;
            for (int i = 0; i < _layers.Count; i++)
            {
                for (int j = 0; j < _layers[i].items.Count; j++)
                {
                    if (_layers[i].items[j].transform == t)
                    {
                        itemIndex = j;
                        break;
                    }
                }
                if (itemIndex > -1)
                {
                    layerIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Creates the layer on first use. Re-registering an item moves it to the new layer and
        /// updates its order, but keeps its first oldParent, so RestoreChild still returns it to
        /// where it was before the first registration. After a restore the item takes its
        /// current parent again.
        /// </summary>
        public void RegisterChild(RectTransform target, int sortingLayer, int order = 0) {
            PopupLayer popupLayer = GetLayer(sortingLayer);
            if (popupLayer == null)
            {
                popupLayer = new PopupLayer
                {
                    value = sortingLayer
                };
                _layers.Add(popupLayer);
            }
            int layerIndex;
            int itemIndex;
            TransformIndexOf(target, out layerIndex, out itemIndex);
            PopupItem popupItem = null;
            if (layerIndex > -1 && itemIndex > -1)
            {
                popupItem = _layers[layerIndex].items[itemIndex];
            }
            if (popupItem != null)
            {
                PopupLayer oldLayer = _layers[layerIndex];
                // A moved item is appended to the end of the new layer, so its natural index there
                // is last.
                if (oldLayer != popupLayer)
                {
                    oldLayer.items.RemoveAt(itemIndex);
                    popupLayer.items.Add(popupItem);
                }
                popupItem.order = order;
                if (popupItem.oldParent == null)
                {
                    popupItem.oldParent = target.parent;
                }
            }
            else
            {
                popupItem = new PopupItem
                {
                    transform = target,
                    order = order,
                    oldParent = target.parent
                };
                popupLayer.items.Add(popupItem);
            }
            target.SetParent(_container);
        }

        public void RegisterChild(RectTransform target, PopupSortingLayer sortingLayer, int order = 0) {
            RegisterChild(target, (int)sortingLayer, order);
        }

        /// <summary>
        /// Only drops the bookkeeping; the transform stays under the container. RestoreChild looks
        /// the item up, so it has to run while the target is still registered.
        /// </summary>
        public void UnregisterChild(RectTransform target) {
            int layerIndex;
            int itemIndex;
            TransformIndexOf(target, out layerIndex, out itemIndex);
            if (layerIndex > -1 && itemIndex > -1)
            {
                _layers[layerIndex].items.RemoveAt(itemIndex);
            }
        }

        /// <summary>
        /// The item stays registered, but once it is moved out of the container the next Sort
        /// removes it.
        /// </summary>
        public void RestoreChild(RectTransform target) {
            PopupItem popupItem = GetPopupItem(target);
            if (popupItem.oldParent != null)
            {
                popupItem.transform.SetParent(popupItem.oldParent);
                popupItem.oldParent = null;
            }
        }

        public void SetSortingOrder(RectTransform target, int order) {
            PopupItem popupItem = GetPopupItem(target);
            if (popupItem != null)
            {
                popupItem.order = order;
            }
        }

        /// <summary>
        /// orders is read in parallel with targets, so it needs at least as many entries.
        /// </summary>
        public void SetSortingOrders(RectTransform[] targets, int[] orders) {
            for (int i = 0; i < targets.Length; i++)
            {
                PopupItem popupItem = GetPopupItem(targets[i]);
                if (popupItem != null)
                {
                    popupItem.order = orders[i];
                }
            }
        }

        /// <summary>
        /// newIndex counts positions after the item is removed. For example, moving item 0 of
        /// [A,B,C] to 2 gives [B,C,A]. A value past the end makes List.Insert throw.
        /// </summary>
        public void SetLayerNaturalIndex(RectTransform target, int newIndex) {
            int layerIndex;
            int itemIndex;
            TransformIndexOf(target, out layerIndex, out itemIndex);
            if (layerIndex > -1 && itemIndex > -1 && itemIndex != newIndex)
            {
                PopupItem item = _layers[layerIndex].items[itemIndex];
                _layers[layerIndex].items.RemoveAt(itemIndex);
                _layers[layerIndex].items.Insert(newIndex, item);
            }
        }

        /// <summary>
        /// Position within the item's own layer, or -1 if not registered.
        /// </summary>
        public int LayerNaturalIndexOf(RectTransform target) {
            int layerIndex;
            int itemIndex;
            TransformIndexOf(target, out layerIndex, out itemIndex);
            return itemIndex;
        }

        public int GetChildCount(int sortingLayer) {
            PopupLayer popupLayer = GetLayer(sortingLayer);
            if (popupLayer != null)
            {
                return popupLayer.items.Count;
            }
            return 0;
        }

        public int GetChildCount(PopupSortingLayer sortingLayer) {
            return GetChildCount((int)sortingLayer);
        }

        /// <summary>
        /// Enumerable.OrderBy is a stable sort, so items with equal order keep their natural index
        /// order. That is why SetLayerNaturalIndex can change which of two equal items draws on
        /// top.
        /// </summary>
        public void Sort() {
            _layers = _layers.OrderBy(delegate(PopupLayer layer) {
                return layer.value;
            }).ToList();
            foreach (PopupLayer layer in _layers)
            {
                layer.items = (from item in layer.items
                               orderby item.order
                               select item).ToList();
            }
            int count = 0;
            // Loops run backwards so that RemoveAt does not shift items that have not been checked
            // yet.
            for (int i = _layers.Count - 1; i >= 0; i--)
            {
                for (int j = _layers[i].items.Count - 1; j >= 0; j--)
                {
                    PopupItem popupItem = _layers[i].items[j];
                    if (popupItem.transform == null || !popupItem.transform.IsChildOf(_container))
                    {
                        _layers[i].items.RemoveAt(j);
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            // Registered items take the last count sibling slots and unregistered children stay
            // before them. For example, a container with 5 children, 3 of them registered, gets
            // indices 2, 3 and 4.
            int siblingIndex = _container.childCount - count;
            for (int k = 0; k < _layers.Count; k++)
            {
                for (int l = 0; l < _layers[k].items.Count; l++)
                {
                    _layers[k].items[l].transform.SetSiblingIndex(siblingIndex);
                    siblingIndex++;
                }
            }
        }

        /// <summary>
        /// value is the sorting layer id passed to RegisterChild.
        /// </summary>
        private class PopupLayer {
            public int value;

            public List<PopupItem> items = new List<PopupItem>();
        }

        private class PopupItem {
            public Transform transform;

            public int order;

            /// <summary>
            /// Parent from before the first registration. It is cleared after a restore so that the
            /// next registration records the parent at that time.
            /// </summary>
            public Transform oldParent;
        }
    }
}
