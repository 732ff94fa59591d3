/*
 * Pool of template clones under this transform, fetched by index. An index past the end returns
 * null unless `create` is true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    public class GroupLayoutPool : MonoBehaviour
    {
        [SerializeField]
        GameObject template;

        readonly List<Transform> elements = new List<Transform>();

        public Transform getElement(int index, bool create = false, bool activate = false)
        {
            // Example: with two elements, index 4 returns null; with create set, elements 2 to 4
            // are built.
            if (index >= elements.Count && !create)
                return null;

            while (elements.Count <= index)
            {
                var element = Instantiate(template).transform;
                element.SetParent(transform, false);
                element.name = template.name + elements.Count;
                elements.Add(element);
            }

            // New elements are not activated here unless `activate` is true; Clear deactivates all
            // of them.
            if (activate)
                elements[index].gameObject.SetActive(true);
            return elements[index];
        }

        public void Clear()
        {
            foreach (var element in elements)
                element.gameObject.SetActive(false);
        }
    }
}
