/*
 * Abstract base for one input that can be bound to a PlayerAction. Subclasses read a float value
 * and a bool state from a given InputDevice, give display names and a type tag, and save and load
 * themselves through a BinaryWriter and BinaryReader pair. The == operator counts two sources as
 * equal when they are the same reference, or when both are non-null, share a BindingSourceType and
 * the subclass Equals agrees.
 */
namespace InControl {
	using System;
	using System.IO;

	public abstract class BindingSource : InputControlSource, IEquatable<BindingSource> {
		internal PlayerAction BoundTo{ get; set; }

		abstract public float GetValue( InputDevice inputDevice );

		abstract public bool GetState( InputDevice inputDevice );

		virtual internal bool IsValid {
			get {
				return true;
			}
		}

		abstract public string Name { get; }

		abstract public string DeviceName { get; }

		abstract public BindingSourceType BindingSourceType { get; }

		public override bool Equals( object other ) {
			return Equals( (BindingSource)other );
		}

		abstract public bool Equals( BindingSource other );

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static bool operator ==( BindingSource a, BindingSource b ) {
			if (Object.ReferenceEquals( a, b )) {
				return true;
			}

			if ((object)a == null || (object)b == null) {
				return false;
			}

			// The type tag is compared before Equals, so a subclass Equals only ever sees an
			// operand of its own kind here.
			if (a.BindingSourceType != b.BindingSourceType) {
				return false;
			}

			return a.Equals( b );
		}

		public static bool operator !=( BindingSource a, BindingSource b ) {
			return !(a == b);
		}

		abstract internal void Save( BinaryWriter writer );
		abstract internal void Load( BinaryReader reader );
	}
}
