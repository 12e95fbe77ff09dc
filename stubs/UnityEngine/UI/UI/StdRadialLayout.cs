// Stand-in for the standard RadialLayout UI script (children spread on an arc): plain headless replacement.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class StdRadialLayout : LayoutGroup
    {
        public float fDistance = 100f;
        public float MinAngle;
        public float MaxAngle = 360f;
        public float StartAngle;

        public override void CalculateLayoutInputHorizontal()
        {
            List<RectTransform> children = LayoutChildren();
            float offset = children.Count > 1 ? (MaxAngle - MinAngle) / (children.Count - 1) : 0f;
            float angle = StartAngle;
            foreach (RectTransform child in children)
            {
                float rad = angle * Mathf.Deg2Rad;
                child.localPosition = new Vector3(Mathf.Cos(rad) * fDistance, Mathf.Sin(rad) * fDistance, 0f);
                angle += offset;
            }
        }
    }
}
