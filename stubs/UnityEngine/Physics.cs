// Stand-in for Unity's physics: Rigidbody2D, Collider2D (box, circle), Collision2D, Physics2D.LinecastNonAlloc and OverlapPoint,
// and the 3D Rigidbody the spin wheel turns. Plain: bodies integrate forces, torque and drag with zero gravity;
// colliders only report overlaps (trigger and collision messages), no collision response is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionDetectionMode2D { None = 0, Continuous = 1 }

	public class PhysicsMaterial2D
	{
		public float bounciness { get; set; }
	}

	public struct ContactPoint2D
	{
		internal Vector2 n;
		public Vector2 normal { get { return n; } }
	}

	/// <summary>The other side of a contact: its collider and object, and one contact whose normal points from
	/// the other collider toward the one receiving the message.</summary>
	public class Collision2D
	{
		internal Collider2D other;
		internal ContactPoint2D[] contactList;
		public Collider2D collider { get { return other; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public ContactPoint2D[] contacts { get { return contactList; } }
	}

	public struct RaycastHit2D
	{
		internal Collider2D c;
		public Collider2D collider { get { return c; } }
	}

	/// <summary>
	/// A 2D body. Each fixed step (not kinematic, on an active object): velocity += force / mass * dt,
	/// angularVelocity (deg/s) += torque * Rad2Deg / inertia * dt, then drag: velocity *= 1 / (1 + drag * dt),
	/// angularVelocity *= 1 / (1 + angularDrag * dt); then the transform moves by velocity * dt and turns about
	/// z by angularVelocity * dt around the centre of mass. The inertia comes from the colliders on the body's
	/// object (mass spread by area: circle r*r/2, box (w*w+h*h)/12, plus the squared distance of each from the
	/// centre of mass), or equals the mass if there are none. Forces are cleared each step.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public Vector2 centerOfMass { get; set; }
		public CollisionDetectionMode2D collisionDetectionMode { get; set; }
		internal float fx, fy, torque;

		public void AddForce(Vector2 force) { fx += force.x; fy += force.y; }
		public void AddRelativeForce(Vector2 relativeForce)
		{
			float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
			fx += c * relativeForce.x - s * relativeForce.y;
			fy += s * relativeForce.x + c * relativeForce.y;
		}
		public void AddTorque(float torque) { this.torque += torque; }

		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				float m = mass > 0f ? mass : 1f;
				Vector2 v = velocity;
				float vx = (v.x + fx / m * dt) / (1f + drag * dt), vy = (v.y + fy / m * dt) / (1f + drag * dt);
				velocity = new Vector2(vx, vy);
				Vector3 com = transform.TransformPoint(centerOfMass);
				if (torque != 0f) angularVelocity += torque * Mathf.Rad2Deg / Inertia(m, com) * dt;
				angularVelocity = angularVelocity / (1f + angularDrag * dt);
				Vector3 p = transform.position;
				if (angularVelocity != 0f)
				{
					Quaternion q = Quaternion.Euler(0f, 0f, angularVelocity * dt);
					transform.rotation = q * transform.rotation;
					p = com + q * (p - com);
				}
				transform.position = new Vector3(p.x + vx * dt, p.y + vy * dt, p.z);
			}
			fx = fy = torque = 0f;
		}

		float Inertia(float m, Vector3 com)
		{
			float area = 0f, k = 0f;
			foreach (Collider2D c in GetComponents<Collider2D>())
			{
				c.Prepare();
				float a = c.circle ? Mathf.PI * c.r * c.r : 4f * c.hx * c.hy, dx = c.cx - com.x, dy = c.cy - com.y;
				area += a;
				k += a * ((c.circle ? c.r * c.r * 0.5f : (c.hx * c.hx + c.hy * c.hy) / 3f) + dx * dx + dy * dy);
			}
			return area > 0f && k > 0f ? m * k / area : m;
		}
	}

	/// <summary>A 3D body (the spin wheel). Each fixed step when not kinematic: angular velocity (rad/s)
	/// += torque * dt (mass 1), kept under 7 rad/s, then *= 1 / (1 + angularDrag * dt); the transform turns
	/// by it (in degrees) about the world axes.</summary>
	public class Rigidbody : Component
	{
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		internal Vector3 w, torque;
		internal const float maxAngularSpeed = 7f;

		public void AddTorque(Vector3 torque) { this.torque = this.torque + torque; }

		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				w = w + torque * dt;
				if (w.magnitude > maxAngularSpeed) w = w * (maxAngularSpeed / w.magnitude);
				w = w * (1f / (1f + angularDrag * dt));
				Vector3 d = w * (Mathf.Rad2Deg * dt);
				if (d.x != 0f || d.y != 0f || d.z != 0f) transform.rotation = Quaternion.Euler(d.x, d.y, d.z) * transform.rotation;
			}
			torque = Vector3.zero;
		}
	}

	/// <summary>3D collider: the type only (LetterGameFoundObj.OnTriggerStay names it); never reports.</summary>
	public class Collider : Component { }

	/// <summary>A 2D collider. Its world shape: offset and size scaled by the product of the localScale chain,
	/// turned by the transform's z rotation.</summary>
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; } = new PhysicsMaterial2D();

		/// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// World shape, filled by Prepare: centre, rotation (cos, sin), half extents (box) or radius (circle).
		internal float cx, cy, cs, sn, hx, hy, r;
		internal bool circle;
		internal float minX, maxX, minY, maxY;
		internal Rigidbody2D body;

		internal void Prepare()
		{
			Vector3 ls = transform.lossyScale;
			float sx = ls.x, sy = ls.y;
			float a = transform.eulerAngles.z * Mathf.Deg2Rad;
			cs = Mathf.Cos(a); sn = Mathf.Sin(a);
			Vector2 o = offset;
			float ox = o.x * sx, oy = o.y * sy;
			Vector3 p = transform.position;
			cx = p.x + cs * ox - sn * oy; cy = p.y + sn * ox + cs * oy;
			sx = Mathf.Abs(sx); sy = Mathf.Abs(sy);
			CircleCollider2D cc = this as CircleCollider2D;
			circle = cc != null;
			if (circle)
			{
				r = cc.radius * Mathf.Max(sx, sy);
				minX = cx - r; maxX = cx + r; minY = cy - r; maxY = cy + r;
			}
			else
			{
				Vector2 size = ((BoxCollider2D)this).size;
				hx = Mathf.Abs(size.x) * sx * 0.5f; hy = Mathf.Abs(size.y) * sy * 0.5f;
				float ex = Mathf.Abs(cs) * hx + Mathf.Abs(sn) * hy, ey = Mathf.Abs(sn) * hx + Mathf.Abs(cs) * hy;
				minX = cx - ex; maxX = cx + ex; minY = cy - ey; maxY = cy + ey;
			}
			body = attachedRigidbody;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	public class Physics2D
	{
		/// <summary>Fills results with the enabled colliders on active objects that the segment touches, nearest
		/// first, and returns their count. Layers are not modelled: every object is on the default layer.</summary>
		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
		{
			List<Collider2D> cols = PhysicsWorld.Colliders();
			List<KeyValuePair<float, Collider2D>> hits = new List<KeyValuePair<float, Collider2D>>();
			float dx = end.x - start.x, dy = end.y - start.y;
			foreach (Collider2D c in cols)
			{
				float t = PhysicsWorld.SegmentHit(c, start.x, start.y, dx, dy);
				if (t >= 0f) hits.Add(new KeyValuePair<float, Collider2D>(t, c));
			}
			hits.Sort((a, b) => a.Key.CompareTo(b.Key));
			int n = System.Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++)
				results[i] = new RaycastHit2D { c = hits[i].Value };
			return n;
		}

		/// <summary>The enabled collider on an active object that holds the point; of several, the one with the lowest z
		/// (on a tie the first in scene order); null if none.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D found = null;
			foreach (Collider2D c in PhysicsWorld.Colliders())
				if (PhysicsWorld.SegmentHit(c, point.x, point.y, 0f, 0f) == 0f && (found == null || c.transform.position.z < found.transform.position.z))
					found = c;
			return found;
		}
	}

	/// <summary>The fixed step: integrate the bodies, then report the overlaps of the colliders.</summary>
	internal static class PhysicsWorld
	{
		struct Pair
		{
			public Collider2D a, b; public bool trigger;
			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b) ^ (trigger ? 1 : 0);
			}
			public override bool Equals(object o)
			{
				Pair p = (Pair)o;
				return trigger == p.trigger && ((ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b)) || (ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a)));
			}
		}

		static HashSet<Pair> touching = new HashSet<Pair>();
		internal static void Clear() { touching = new HashSet<Pair>(); }

		static bool Live(Component c) { return c != null && c.gameObject != null && c.gameObject.activeInHierarchy; }

		/// <summary>Enabled colliders on active objects, their world shapes prepared; with step, first integrates the bodies.</summary>
		internal static List<Collider2D> Colliders(float step = 0f)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in EngineHost.AllObjects)
			{
				if (Object.Dead(go)) continue;
				bool active = go.activeInHierarchy;
				foreach (Component c in go.comps)
				{
					if (c.destroyed) continue;
					if (c is Collider2D col) { if (active && col.enabled) list.Add(col); }
					else if (step > 0f && c is Rigidbody2D rb) { if (active) rb.Integrate(step); else rb.fx = rb.fy = rb.torque = 0f; }
					else if (step > 0f && c is Rigidbody rb3) { if (active) rb3.Integrate(step); else rb3.torque = Vector3.zero; }
				}
			}
			foreach (Collider2D c in list) c.Prepare();
			return list;
		}

		internal static void Step(float dt)
		{
			List<Collider2D> cols = Colliders(dt);
			cols.Sort((a, b) => a.minX.CompareTo(b.minX));
			HashSet<Pair> now = new HashSet<Pair>();
			List<Pair> found = new List<Pair>();
			List<Vector2> normals = new List<Vector2>();
			for (int i = 0; i < cols.Count; i++)
			{
				Collider2D a = cols[i];
				for (int j = i + 1; j < cols.Count && cols[j].minX <= a.maxX; j++)
				{
					Collider2D b = cols[j];
					if (b.minY > a.maxY || b.maxY < a.minY) continue;
					if (a.body == null && b.body == null) continue;
					if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// Contacts between solid colliders need a moving (non-kinematic) body on one side.
					if (!trigger && (a.body == null || a.body.isKinematic) && (b.body == null || b.body.isKinematic)) continue;
					Vector2 n;
					if (!Overlap(a, b, out n)) continue;
					Pair pr = new Pair { a = a, b = b, trigger = trigger };
					if (!now.Add(pr)) continue;
					found.Add(pr); normals.Add(n);
				}
			}
			HashSet<Pair> before = touching;
			touching = now;
			for (int i = 0; i < found.Count; i++)
			{
				Pair pr = found[i];
				bool stay = before.Contains(pr);
				if (!Live(pr.a) || !Live(pr.b)) continue;
				if (pr.trigger)
				{
					string m = stay ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					Deliver(pr.a, m, pr.b);
					Deliver(pr.b, m, pr.a);
				}
				else
				{
					string m = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
					Vector2 n = normals[i];
					Deliver(pr.a, m, new Collision2D { other = pr.b, contactList = new ContactPoint2D[] { new ContactPoint2D { n = n } } });
					Deliver(pr.b, m, new Collision2D { other = pr.a, contactList = new ContactPoint2D[] { new ContactPoint2D { n = new Vector2(-n.x, -n.y) } } });
				}
			}
		}

		/// <summary>Sends the message to the collider's object and, if different, to its body's object.</summary>
		static void Deliver(Collider2D c, string method, object arg)
		{
			if (!Live(c)) return;
			GameObject go = c.gameObject;
			Rigidbody2D rb = c.body;
			EngineHost.SendMessageTo(go, method, arg);
			if (rb != null && Live(rb) && !ReferenceEquals(rb.gameObject, go)) EngineHost.SendMessageTo(rb.gameObject, method, arg);
		}

		/// <summary>True if the shapes overlap; n is the unit normal pointing from b toward a.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 n)
		{
			if (a.circle && b.circle)
			{
				float dx = a.cx - b.cx, dy = a.cy - b.cy, d = Mathf.Sqrt(dx * dx + dy * dy);
				n = d > 0f ? new Vector2(dx / d, dy / d) : new Vector2(0f, 1f);
				return d < a.r + b.r;
			}
			if (a.circle || b.circle)
			{
				Collider2D c = a.circle ? a : b, box = a.circle ? b : a;
				// circle centre in the box's frame
				float rx = c.cx - box.cx, ry = c.cy - box.cy;
				float lx = box.cs * rx + box.sn * ry, ly = -box.sn * rx + box.cs * ry;
				float qx = Mathf.Clamp(lx, -box.hx, box.hx), qy = Mathf.Clamp(ly, -box.hy, box.hy);
				float ddx = lx - qx, ddy = ly - qy, d = Mathf.Sqrt(ddx * ddx + ddy * ddy);
				float nx, ny;
				if (d > 0f) { nx = ddx / d; ny = ddy / d; }
				else if (box.hx - Mathf.Abs(lx) < box.hy - Mathf.Abs(ly)) { nx = lx < 0f ? -1f : 1f; ny = 0f; }
				else { nx = 0f; ny = ly < 0f ? -1f : 1f; }
				// world normal from the box toward the circle
				float wx = box.cs * nx - box.sn * ny, wy = box.sn * nx + box.cs * ny;
				n = a.circle ? new Vector2(wx, wy) : new Vector2(-wx, -wy);
				return d < c.r;
			}
			// two oriented boxes: separating axes (each box's two axes), normal along the least overlap
			float best = float.MaxValue, bx = 0f, by = 1f;
			float cdx = a.cx - b.cx, cdy = a.cy - b.cy;
			for (int k = 0; k < 4; k++)
			{
				Collider2D o = k < 2 ? a : b;
				float axx = (k & 1) == 0 ? o.cs : -o.sn, axy = (k & 1) == 0 ? o.sn : o.cs;
				float ra = a.hx * Mathf.Abs(a.cs * axx + a.sn * axy) + a.hy * Mathf.Abs(-a.sn * axx + a.cs * axy);
				float rb = b.hx * Mathf.Abs(b.cs * axx + b.sn * axy) + b.hy * Mathf.Abs(-b.sn * axx + b.cs * axy);
				float dist = cdx * axx + cdy * axy;
				float over = ra + rb - Mathf.Abs(dist);
				if (over <= 0f) { n = Vector2.zero; return false; }
				if (over < best) { best = over; bx = dist < 0f ? -axx : axx; by = dist < 0f ? -axy : axy; }
			}
			n = new Vector2(bx, by);
			return true;
		}

		/// <summary>Fraction along the segment (x0,y0)+t*(dx,dy), t in 0..1, where it first touches c; -1 if never.</summary>
		internal static float SegmentHit(Collider2D c, float x0, float y0, float dx, float dy)
		{
			float rx = x0 - c.cx, ry = y0 - c.cy;
			if (c.circle)
			{
				float aa = dx * dx + dy * dy, bb = rx * dx + ry * dy, cc = rx * rx + ry * ry - c.r * c.r;
				if (cc <= 0f) return 0f;
				if (aa <= 0f) return -1f;
				float disc = bb * bb - aa * cc;
				if (disc < 0f) return -1f;
				float t = (-bb - Mathf.Sqrt(disc)) / aa;
				return t >= 0f && t <= 1f ? t : -1f;
			}
			// into the box's frame, then clip against its slabs
			float lx = c.cs * rx + c.sn * ry, ly = -c.sn * rx + c.cs * ry;
			float ldx = c.cs * dx + c.sn * dy, ldy = -c.sn * dx + c.cs * dy;
			float t0 = 0f, t1 = 1f;
			if (!Clip(lx, ldx, c.hx, ref t0, ref t1) || !Clip(ly, ldy, c.hy, ref t0, ref t1)) return -1f;
			return t0;
		}

		static bool Clip(float s, float ds, float h, ref float t0, ref float t1)
		{
			if (ds == 0f) return s >= -h && s <= h;
			float ta = (-h - s) / ds, tb = (h - s) / ds;
			if (ta > tb) { float t = ta; ta = tb; tb = t; }
			if (ta > t0) t0 = ta;
			if (tb < t1) t1 = tb;
			return t0 <= t1;
		}
	}
}
