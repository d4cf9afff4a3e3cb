/*
 * Vertical version of the recycling scroll list. It gives the base LoopScrollRect three things:
 * the y axis as the one axis to measure along, each item's height, and the rule for when to add or
 * remove items at the bottom and top. The base class measures through GetSize, GetDimension and
 * GetVector. It calls UpdateItems with the current viewport and content bounds, and UpdateItems
 * asks the base to create or drop items until the content just covers the view.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	//对垂直方向的UItableview或gridview实型
	[AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
	[DisallowMultipleComponent]
	public class LoopVerticalScrollRect : LoopScrollRect
	{
        /// <summary>
        /// An item's extent is its height plus the spacing between items. With a grid layout every
        /// cell counts as cellSize.y; otherwise the layout's preferred height of that item is used.
        /// </summary>
        protected override float GetSize(RectTransform item)
		{
			float size = contentSpacing;
			if (m_GridLayout != null)
			{
				size += m_GridLayout.cellSize.y;
			}
			else
			{
				size += LayoutUtility.GetPreferredHeight(item);
			}

			return size;
		}

		protected override float GetDimension(Vector2 vector)
		{
			return vector.y;
		}

		protected override Vector2 GetVector(float value)
		{
			return new Vector2(0, value);
		}


		protected override void Awake()
		{
			base.Awake();

			directionSign = -1;

			GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
			// Only grids constrained to a fixed column count are accepted. Any other constraint is
			// logged as an error, but Awake still finishes.
			if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
			{
				Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
			}
		}

        /// <summary>
        /// Returns true when any item was added or removed. The bounds are not refreshed inside the
        /// loops, so each loop adds the running totalSize to the content edge instead, and a
        /// returned size of 0 stops the loop. Example with 100-high items: view bottom -520 and
        /// content bottom -400. The first NewItemAtEnd makes totalSize 100, and -520 &lt; -500 adds
        /// another. Then -520 &lt; -600 fails and the loop stops.
        /// </summary>
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
		{
			bool changed = false;
            if (viewBounds.min.y < contentBounds.min.y)
            {
                float size = NewItemAtEnd();
                float totalSize = size;

                while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }

                if (totalSize > 0) changed = true;
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                float size = DeleteItemAtEnd();
                float totalSize = size;

                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }

                if (totalSize > 0) changed = true;
            }

            if (viewBounds.max.y > contentBounds.max.y)
            {
                float size = NewItemAtStart();
                float totalSize = size;

                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }

                if (totalSize > 0) changed = true;
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                float totalSize = size;

                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }

                if (totalSize > 0) changed = true;
            }

            return changed;
		}
	}
}
