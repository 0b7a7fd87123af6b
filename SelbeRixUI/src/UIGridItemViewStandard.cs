/*
 * Displays one grid item by filling an optional child "Icon" image and "Caption" text, found once
 * in Awake, from the bound data. It redraws both fields when data is committed and only the
 * changed field when a data property changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.UI
{
	public class UIGridItemViewStandard : UIGridView.UIGridItemViewBase
	{
		Image bgImage;
		
		Image iconImage;
		
		Text captionText;
		
		protected override void Awake()
		{
			base.Awake();
			this.bgImage = base.GetComponent<Image>();
			Transform t = transform.Find("Icon");
			if (t != null) {
				this.iconImage = t.GetComponent<Image>();
			}
			
			t = transform.Find("Caption");
			if (t != null) {
				this.captionText = t.GetComponent<Text>();
			}
		}
		
		/// <summary>
		/// Falls back to the standard icon from UISettings when there is no data or the data has no
		/// icon.
		/// </summary>
		Sprite GetIconSprite()
		{
			Sprite iconSprite = UISettings.Instance.itemIconStandard;
			if (data != null && data.icon != null) {
				iconSprite = data.icon;
			}
			
			return iconSprite;
		}
		
		void OnItemSelect()
		{
			if (this.bgImage != null) {
				Color newColor = new Color(0.95686275f, 0.90588236f, 0.7058824f);
				this.bgImage.color = newColor;
			}
		}
		
		void OnItemDeselect()
		{
			// White leaves the sprite untinted, restoring the background after selection.
			if (this.bgImage != null) {
				Color newColor = new Color(1f, 1f, 1f);
				this.bgImage.color = newColor;
			}
		}
		
		protected override void OnDataPropertyChanged(string key, object newValue, object oldValue)
		{
			base.OnDataPropertyChanged(key, newValue, oldValue);
			if (key == "caption") {
				if (this.captionText != null) {
					this.captionText.text = data.caption;
				}
			} else if (key == "icon") {
				if (this.iconImage != null) {
					this.iconImage.sprite = this.GetIconSprite();
				}
			}
		}

		protected override void OnCommitData(UIGridView.GridItem item)
		{
			base.OnCommitData(item);
			if (data != null) {
				if (this.captionText != null) {
					this.captionText.text = data.caption;
				}
				
				if (this.iconImage != null) {
					this.iconImage.sprite = this.GetIconSprite();
				}

				// With null data, interactable keeps its previous value.
				interactable = data.interactable;
			}
		}
	}
}
