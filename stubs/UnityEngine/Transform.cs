// Stand-in for UnityEngine.Transform and RectTransform (the engine is not here): the hierarchy and real
// position/rotation/scale maths (local values stored, world values derived through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal void CopyLocal(Transform other)
		{
			localPos = other.localPos; localRot = other.localRot; localScl = other.localScl;
			if (this is RectTransform r && other is RectTransform o) { r.anchoredPosition3D = o.anchoredPosition3D; r.sizeDelta = o.sizeDelta; }
		}

		public Transform parent { get { return parentField; } set { SetParent(value); } }
		public Transform root { get { return parentField == null ? this : parentField.root; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.parentField) if (t == p) return true;
			return false;
		}

		internal void Detach()
		{
			if (parentField != null) parentField.children.Remove(this);
			parentField = null;
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentField) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy, wasInScene = gameObject.InScene;
			if (parentField != null) parentField.children.Remove(this);
			parentField = p;
			if (p != null) p.children.Add(this);
			EngineLoop.HierarchyChanged();
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.OnReparented(gameObject, wasActive, wasInScene);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
			set { localPos = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? localRot : parentField.rotation * localRot; }
			set { localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentField == null ? local : parentField.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = parentField == null ? p : parentField.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRot) * (local - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>
		/// Here this is just localPosition; in Unity it is measured from the anchor reference
		/// point, so it differs from localPosition whenever that point is not at the parent's
		/// pivot.
		/// </summary>
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// The rect is always centred on the origin and sized by sizeDelta alone; in Unity it also
		/// depends on the pivot and on how far apart the anchors are.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
