using System;

namespace CalvaVo.FieldSoftware
{
	public class FieldItem<T>
	{
		public FieldItem() { }
		public FieldItem(T value, String displayName)
		{
			Value = value;
			DisplayName = displayName;
		}
		public T Value { get; set; }
		public String DisplayName { get; set; }
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
