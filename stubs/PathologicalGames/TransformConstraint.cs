// Stand-in for Path-o-logical's UnityConstraints TransformConstraint: each LateUpdate it puts its
// transform at its target's position (Y only when outputPosY is on).
using UnityEngine;

namespace PathologicalGames {
	public class ConstraintBaseClass : MonoBehaviour {
		public Transform target;
	}

	public class TransformConstraint : ConstraintBaseClass {
		public bool constrainPosition;
		public bool outputPosY = true;

		void LateUpdate() {
			if (target == null || !constrainPosition) return;
			Vector3 p = target.position;
			if (!outputPosY) p.y = transform.position.y;
			transform.position = p;
		}
	}
}
