using System;
using UnityEngine;

namespace Leads
{
	//Creates A Reference To a Custom Stamp to be created/hidden on the lead board. Makes it easy to spawn them in or handle it midways
	[Serializable]
	public struct StampReference
	{
		/// <summary>
		/// data holds a quirk or a role as an int, depending on stamp_type. The data_as casts do
		/// not check which one was stored.
		/// </summary>
		public StampType stamp_type;
		public int data;

		public CaseQuirks data_as_quirk => (CaseQuirks) data;
		public Roles data_as_role => (Roles) data;

		public StampReference(StampType _type)
		{
			stamp_type = _type;
			data = 0;
    }

		public StampReference(StampType _type, CaseQuirks _quirk)
		{
			stamp_type = _type;
			data = (int) _quirk;
		}

		public StampReference(StampType _type, Roles _role)
		{
			stamp_type = _type;
			data = (int) _role;
		}

		public StampReference(StampType _type, int _data)
		{
			stamp_type = _type;
			data = _data;
		}

		/// <summary>
		/// Two references match only when both the type and data agree. References made without
		/// data share data 0.
		/// </summary>
		public bool isSameAs(in StampReference _ref) => stamp_type == _ref.stamp_type && data == _ref.data;
	}

	[Serializable]
	public class StampInfo
	{
		public StampReference stamp_reference;
		public Vector2 position = new Vector2(0, 0);
		public float rotation;
		public bool faded;

		public StampInfo() { }

		public StampInfo(StampReference _ref, Vector2 _position, float _rotation)
		{
			stamp_reference = _ref;
			position = _position;
			rotation = _rotation;
		}

	}
}
