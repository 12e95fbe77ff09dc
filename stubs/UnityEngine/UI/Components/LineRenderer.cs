// Stand-in for Unity's UnityEngine.LineRenderer: plain headless replacement, keeps its points, draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            var copy = new Vector3[_positions.Length];
            System.Array.Copy(positions, copy, System.Math.Min(positions.Length, copy.Length));
            _positions = copy;
        }
    }
}
