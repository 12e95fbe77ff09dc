// Stand-in for Unity's UnityEngine.UI layout groups: plain headless replacement; children are not measured.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        protected List<RectTransform> LayoutChildren()
        {
            var children = new List<RectTransform>();
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect == null || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                LayoutElement element = child.GetComponent<LayoutElement>();
                if (element == null || !element.ignoreLayout)
                {
                    children.Add(rect);
                }
            }
            return children;
        }
    }

    /// <summary>
    /// Unlike Unity's, the horizontal and vertical groups here neither size nor place their
    /// children.
    /// </summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
