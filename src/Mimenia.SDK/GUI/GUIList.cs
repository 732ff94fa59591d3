/*
 * Pool of rows cloned from a template. getElement grows the pool up to the requested index and
 * activates that row. Clear only deactivates rows, so they are reused later, and `count` counts
 * active rows only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    public class GUIList : MonoBehaviour
    {
        [SerializeField]
        GUIItem template;

        readonly List<GUIItem> rows = new List<GUIItem>();

        public int count
        {
            get
            {
                // Example: five pooled rows after Clear(2) give a count of 2.
                int active = 0;
                foreach (var row in rows)
                {
                    if (row.gameObject.activeSelf)
                        active++;
                }
                return active;
            }
        }

        public GUIItem this[int index]
        {
            get { return rows[index]; }
        }

        public GUIItem getElement(int index, bool flag = false)
        {
            // Asking for index 5 from an empty pool creates six rows; rows 0 to 4 keep the
            // template's active state.
            while (rows.Count <= index)
            {
                var row = Instantiate(template);
                row.transform.SetParent(transform, false);
                // Each new row's index and name suffix equal its position in the pool.
                row.index = rows.Count;
                row.name = template.name + rows.Count;
                rows.Add(row);
            }

            rows[index].gameObject.SetActive(true);
            return rows[index];
        }

        public void Clear(int keep)
        {
            // Hides rows from `keep` onward; for example, keep 2 leaves rows 0 and 1 visible.
            for (int i = keep; i < rows.Count; i++)
                rows[i].gameObject.SetActive(false);
        }

        public void Clear()
        {
            Clear(0);
        }

        public void Clear(bool flag)
        {
            // The flag is ignored; this behaves like Clear().
            Clear(0);
        }

        public void RestoreOrder()
        {
            // Puts children back into pool order after their siblings have been reordered.
            foreach (var row in rows)
                row.transform.SetAsLastSibling();
        }
    }
}
