/*
 * Pairs a value with a label; ToString returns the label so list controls display it.
 */
using System;

namespace CalvaVo.FieldSoftware
{
	public class FieldItem<T>
	{
		public FieldItem() { }
		public FieldItem(T field, String label)
		{
			Value = field;
			DisplayName = label;
		}
		public T Value { get; set; }
		public String DisplayName { get; set; }
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
