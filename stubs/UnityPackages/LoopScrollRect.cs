/*
 * Stand-in for the third-party LoopScrollRect base (not the library): a recycling list that makes
 * cells from a prefab under content as the view needs them and drops those that leave it. The
 * content's position is its start edge; cells follow one another from there along directionSign.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : MonoBehaviour
    {
        public GameObject prefab;
        public RectTransform viewport;
        public RectTransform content;
        public float contentSpacing;
        public float threshold;
        protected GridLayoutGroup m_GridLayout;
        protected int directionSign = 1;
        int itemTypeStart, itemTypeEnd;
        List<RectTransform> cells = new List<RectTransform>();

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected virtual void Awake()
        {
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
        }

        public void FillView() => UpdateItems(new Bounds(viewport.position, viewport.sizeDelta), ContentBounds());

        public void Scroll(float delta)
        {
            content.position += (Vector3)GetVector(delta);
            FillView();
        }

        Bounds ContentBounds()
        {
            float total = 0;
            foreach (var cell in cells) total += GetSize(cell);
            float start = GetDimension(content.position);
            return new Bounds(GetVector(start + directionSign * total / 2), GetVector(total));
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0) return 0;
            var cell = NewCell(--itemTypeStart);
            cells.Insert(0, cell);
            float size = GetSize(cell);
            content.position -= (Vector3)GetVector(directionSign * size);
            Layout();
            return size;
        }

        /// <summary>
        /// Unlike the library, which stops adding cells once it reaches its total item count, this
        /// stub has no count, so each call makes a new cell and the list never ends.
        /// </summary>
        protected float NewItemAtEnd()
        {
            var cell = NewCell(itemTypeEnd++);
            cells.Add(cell);
            Layout();
            return GetSize(cell);
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0) return 0;
            float size = GetSize(cells[0]);
            Destroy(cells[0].gameObject);
            cells.RemoveAt(0);
            itemTypeStart++;
            content.position += (Vector3)GetVector(directionSign * size);
            Layout();
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0) return 0;
            float size = GetSize(cells[cells.Count - 1]);
            Destroy(cells[cells.Count - 1].gameObject);
            cells.RemoveAt(cells.Count - 1);
            itemTypeEnd--;
            return size;
        }

        RectTransform NewCell(int index)
        {
            var cell = Instantiate(prefab);
            cell.transform.parent = content;
            cell.SendMessage("ScrollCellIndex", index);
            var rect = cell.GetComponent<RectTransform>();
            // Only a cell wholly out of view is dropped.
            threshold = Mathf.Max(threshold, GetSize(rect));
            return rect;
        }

        void Layout()
        {
            float offset = 0;
            foreach (var cell in cells)
            {
                float size = GetSize(cell);
                cell.localPosition = GetVector(directionSign * (offset + size / 2));
                offset += size;
            }
        }
    }
}
