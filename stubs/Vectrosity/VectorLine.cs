// Stand-in for Vectrosity: VectorLine keeps its points and settings; Draw renders nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous = 0, Points = 2 }

    public enum Joins { Weld = 1 }

    public class VectorLine
    {
        internal readonly string _name;
        internal readonly List<Vector2> _points;
        internal readonly float _width;
        internal readonly LineType _lineType;
        internal readonly Joins _joins;
        static Canvas _canvas;

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType)
        {
            _name = name; _points = points; this.texture = texture; _width = width; _lineType = lineType;
        }

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins)
        {
            _name = name; _points = points; _width = width; _lineType = lineType; _joins = joins;
        }

        public Color color { get; set; } = Color.white;
        public Texture texture { get; set; }
        public float textureOffset { get; set; }
        public float textureScale { get; set; }
        public int drawDepth { get; set; }
        public int layer { get; set; }

        // The shared line canvas, made on first use (again after its object is destroyed).
        public static Canvas canvas
        {
            get
            {
                if (_canvas == null) _canvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
                return _canvas;
            }
        }

        public void Draw() { }
    }
}
