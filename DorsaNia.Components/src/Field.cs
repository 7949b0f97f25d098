/*
 * Holds one string value together with an optional name and integer position, all of which can be
 * changed later through the properties.
 */
namespace DorsaNia.Components
{
	using System;

	public class Field
	{
		public string Value
		{
			set {  this.value = value; }
			get { return value;	}
		}
		public string Name
		{
			set {  name = value; }
			get { return name; }
		}
		public int Index
		{	
			set { index = value; }
			get { return index;	}
		}

		/// <summary>
		/// .ctor
		/// </summary>
		public Field(string value)
		{
			this.value = value;
			// Without an index the position is -1 and the name is null, so callers can tell that
			// neither was supplied.
			this.index = -1;
			this.name = null;
		}
		/// <summary>
		/// .ctor
		/// </summary>
		public Field(string value, int index)
		{
			this.value = value;
			this.index = index;
			this.name = null;
		}
		/// <summary>
		/// .ctor
		/// </summary>
		public Field(string value, int index, string name)
		{
			this.value = value;
			this.index = index;
			this.name = name;
		}

		#region private attributes
		private string name;
		private string value;
		private int index;
		#endregion
	}
}
