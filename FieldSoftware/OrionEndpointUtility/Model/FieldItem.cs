/*
 * Pairs a value with a display name; ToString returns the name, so the item shows as its name, and
 * the generic form keeps the value typed as T.
 */
namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class FieldItem
	{
		public FieldItem()
		{
		}

		public FieldItem(object value, string displayName)
		{
			Value = value;
			DisplayName = displayName;
		}

		public object Value { get; set; }

		public string DisplayName { get; set; }

		public override string ToString()
		{
			// Returns null when DisplayName was never set, as after the parameterless constructor.
			return DisplayName;
		}
	}

	public class FieldItem<T>
	{
		public FieldItem()
		{
		}

		public FieldItem(T value, string displayName)
		{
			Value = value;
			DisplayName = displayName;
		}

		public T Value { get; set; }

		public string DisplayName { get; set; }

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
