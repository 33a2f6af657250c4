/*
 * Binds a PlayerAction to one InputControlType on whichever device it is asked about. GetValue and
 * GetState read from the device passed in. IsValid, Name and DeviceName instead go through
 * BoundTo's device, so they need the source to be bound first. Equality and hashing depend on
 * Control alone, so two instances with the same control are interchangeable as keys. Saving writes
 * Control as a single Int32.
 */
namespace InControl {
	using System.IO;
	using UnityEngine;


	public class DeviceBindingSource : BindingSource {
		public InputControlType Control { get; protected set; }

		/// <summary>
		/// Starts at None so that Load can later overwrite Control from a stream.
		/// </summary>
		internal DeviceBindingSource() {
			Control = InputControlType.None;
		}

		public DeviceBindingSource( InputControlType control ) {
			Control = control;
		}


		public override float GetValue( InputDevice inputDevice ) {
			// A missing device reads as 0 here and as false in GetState, rather than throwing.
			if (inputDevice == null) {
				return 0.0f;
			}
			return inputDevice.GetControl( Control ).Value;
		}


		public override bool GetState( InputDevice inputDevice ) {
			if (inputDevice == null) {
				return false;
			}
			return inputDevice.GetControl( Control ).State;
		}


		override internal bool IsValid {
			get {
				if (BoundTo == null) {
					Debug.LogError( "Cannot query property 'IsValid' for unbound BindingSource." );
					return false;
				}

				// A control counts as valid if the bound device has it or if
				// Utility.TargetIsStandard accepts the control type, even when this device lacks
				// it.
				return BoundTo.Device.HasControl( Control ) || Utility.TargetIsStandard( Control );
			}
		}


		public override string Name {
			get {
				if (BoundTo == null) {
					return string.Empty;
				}

				var device = BoundTo.Device;
				var nativeControl = device.GetControl( Control );
				// When the device has no such control, GetControl returns InputControl.Null, and
				// the enum member's own name is shown instead of the control's handle.
				if (nativeControl == InputControl.Null) {
					return Control.ToString();
				}
				return device.GetControl( Control ).Handle;
			}
		}


		public override string DeviceName {
			get {
				if (BoundTo == null) {
					return string.Empty;
				}

				var device = BoundTo.Device;
				// The null device has no useful name, so a generic label is shown.
				if (device == InputDevice.Null) {
					return "Controller";
				}
				return device.Name;
			}
		}


		public override bool Equals( BindingSource other ) {
			if (other == null) {
				return false;
			}

			var deviceBindingSource = other as DeviceBindingSource;
			if (deviceBindingSource != null) {
				return this.Control == deviceBindingSource.Control;
			}

			return false;
		}


		public override bool Equals( object other ) {

			if (other == null) {
				return false;
			}

			var deviceBindingSource = other as DeviceBindingSource;
			if (deviceBindingSource != null) {
				return this.Control == deviceBindingSource.Control;
			}

			return false;
		}


		public override int GetHashCode() {
			return Control.GetHashCode();
		}


		override public BindingSourceType BindingSourceType {
			get {
				return BindingSourceType.DeviceBindingSource;
			}
		}

		internal override void Save( BinaryWriter writer ) {
			// Four bytes are written; Load reads them back in the same order. Because the enum is
			// stored by number, renumbering InputControlType changes what saved data means.
			writer.Write( (int)Control );
		}

		internal override void Load( BinaryReader reader ) {
			Control = (InputControlType)reader.ReadInt32();
		}
	}
}
