// Stand-in for UnityEngine (not the real engine): only what the game calls. Transform hierarchy with local and world TRS.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new();
        internal Vector3 _lp, _ls = Vector3.one;
        internal Quaternion _lr = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent is null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t._children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        public void SetAsLastSibling()
        {
            if (_parent is null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            for (var t = p; t is not null; t = t._parent) if (ReferenceEquals(t, this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p is null ? Vector3.one : p.lossyScale;
                _ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            _go.Refresh();
        }

        internal void CopyFrom(Transform t)
        {
            _lp = t._lp; _lr = t._lr; _ls = t._ls;
            if (this is RectTransform me && t is RectTransform r) me._size = r._size;
        }

        public Vector3 localPosition { get => _lp; set => _lp = value; }
        public Quaternion localRotation { get => _lr; set => _lr = value; }
        public Vector3 localScale { get => _ls; set => _ls = value; }
        internal Vector3 lossyScale => _parent is null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);

        public Vector3 position
        {
            get => _parent is null ? _lp : _parent.ToWorld(_lp);
            set => _lp = _parent is null ? value : _parent.ToLocal(value);
        }
        public Quaternion rotation
        {
            get => _parent is null ? _lr : _parent.rotation * _lr;
            set => _lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public void Rotate(Vector3 eulers) => _lr = _lr * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => _lr = _lr * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 f = (worldPosition - position).normalized, r = Vector3.Cross(Vector3.up, f).normalized;
            if (f == Vector3.zero) return;
            if (r == Vector3.zero) r = Vector3.Cross(Vector3.right, f).normalized;
            Vector3 u = Vector3.Cross(f, r);
            float tr = r.x + u.y + f.z, s;
            if (tr > 0) { s = MathF.Sqrt(tr + 1) * 2; rotation = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
            else if (r.x > u.y && r.x > f.z) { s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2; rotation = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
            else if (u.y > f.z) { s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2; rotation = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
            else { s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2; rotation = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s); }
        }

        Vector3 ToWorld(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        Vector3 ToLocal(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (world - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 _size;

        /// <summary>
        /// There are no anchors or pivot, so anchoredPosition is simply localPosition's x and y. In
        /// Unity that holds only when the anchors meet at the parent's center and the pivot is
        /// centered; sizeDelta and the offsets below carry the same assumption.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(_lp.x, _lp.y);
            set => _lp = new Vector3(value.x, value.y, _lp.z);
        }
        public Vector2 sizeDelta { get => _size; set => _size = value; }
        /// <summary>
        /// The rect is always centered on the local origin. Unity places its corner at minus pivot
        /// times size, so the two agree only for a pivot of (0.5, 0.5).
        /// </summary>
        public Rect rect => new Rect(-_size.x / 2, -_size.y / 2, _size.x, _size.y);
        public Vector2 offsetMin
        {
            get => new Vector2(_lp.x - _size.x / 2, _lp.y - _size.y / 2);
            set => SetOffsets(value, offsetMax);
        }
        public Vector2 offsetMax
        {
            get => new Vector2(_lp.x + _size.x / 2, _lp.y + _size.y / 2);
            set => SetOffsets(offsetMin, value);
        }

        void SetOffsets(Vector2 min, Vector2 max)
        {
            _size = new Vector2(max.x - min.x, max.y - min.y);
            anchoredPosition = new Vector2((min.x + max.x) / 2, (min.y + max.y) / 2);
        }
    }
}
