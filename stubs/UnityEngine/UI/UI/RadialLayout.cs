// Stand-in for the game's RadialLayout UI script (a hand of cards fanned on an arc): plain headless replacement.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class RadialLayout : LayoutGroup
    {
        public float fDistance = 1000f;
        public float minfOffsetAngle = 2f;
        public float maxfOffsetAngle = 10f;
        public float StartAngle = 90f;
        public float CurrentAngle = 90f;

        public override void CalculateLayoutInputHorizontal()
        {
            List<RectTransform> children = LayoutChildren();
            float offset = maxfOffsetAngle - children.Count * ((maxfOffsetAngle - minfOffsetAngle) / 51f);
            float angle = CurrentAngle + offset * (children.Count - 1) / 2f;
            foreach (RectTransform child in children)
            {
                float rad = angle * Mathf.Deg2Rad;
                child.localPosition = new Vector3(Mathf.Cos(rad) * fDistance, Mathf.Sin(rad) * fDistance, 0f);
                child.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);
                angle -= offset;
            }
        }
    }
}
