/*
 * Reads typed property definitions from an XML file and returns them keyed by a 16-bit number,
 * where each definition becomes a property object chosen by its type attribute. Create maps a
 * case-insensitive type name to a factory in the registry, and Load fills the result with what
 * Create builds. Each subclass reads its value from a StreamBase in Assign and writes it back in
 * Populate. Keys with no definition come back as RawProperty, whose Assign and Populate do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.IO;
using SI = System.IO.StreamExtensions;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
	public abstract class AquariusProperty
	{
		#region Type Registry

		/// <summary>
		/// Registry keys must be lower case, because Create lower-cases the requested name before
		/// the lookup.
		/// </summary>
		private static Dictionary<string, Func<AquariusProperty>> creators = new Dictionary<string, System.Func<AquariusProperty>>() {
			{"string",	 () => new StringProperty() },
			{"uint32",   () => new UInt32Property() },
			{"uint16",   () => new UInt16Property() }
		};

		#endregion

		public UInt32 Key { get; set; }
		public String KeyName { get; set; }
		public Object Value { get; set; }
		public String Type { get; set; }

		public T Get<T>()
		{
			// The cast unboxes, so T must be exactly the stored type: a UInt32Property holds a
			// boxed uint, and Get<int>() on it throws InvalidCastException.
			return (T)Value;
		}

		public static IDictionary<UInt32, AquariusProperty> Load(string file)
		{
			// Create a Lazy Dictionary that will automatically return RawProperty instances when unknown keys are attempted
			LazyDictionary<UInt32, AquariusProperty> properties = new LazyDictionary<UInt32, AquariusProperty>(key => new RawProperty(key));

			// Fallback to userdata if the local dir file doesn't exist
			if (!File.Exists(file))
				file = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CalvaVo\Properties.xml";

			// File exists
			if (File.Exists(file))
			{
				using (XmlReader reader = XmlReader.Create(file))
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element && reader.Name.ToLower() == "property")
						{
							// Create a new AquariusProperty here that matches the type name
							string type = reader.GetAttribute("type");
							// A missing or unregistered type attribute yields null, and the
							// element is skipped.
							AquariusProperty aqproperty = Create(type);

							if (aqproperty != null)
							{
								// Any exception while reading the name or key, such as a key
								// shorter than two bytes, drops only that entry and loading
								// continues.
								try
								{
									aqproperty.KeyName = reader.GetAttribute("name");
									byte[] key = System.StringExtensions.FromHexString(reader.GetAttribute("key"));
									// The first two decoded bytes form the key high byte first, so
									// 0x01, 0x2A give 0x012A, and any further bytes are ignored. A
									// later element with the same key replaces the earlier one.
									aqproperty.Key = (UInt32)key[0] << 8 | key[1];
									aqproperty.Type = type;

									properties[aqproperty.Key] = aqproperty;
								}
								catch
								{
								}
							}
						}
					}
				}
			}

			return properties;
		}

		public static AquariusProperty Create(string type)
		{
			if (!System.StringExtensions.HasValue(type) || !creators.ContainsKey(type.ToLower()))
				return null;

			return creators[type.ToLower()]();
		}

		public abstract void Assign(StreamBase data);

		public abstract void Populate(StreamBase data);
	}

	public class RawProperty : AquariusProperty
	{
		public RawProperty(UInt32 key)
		{
			Type = "Raw";
			Key = key;
			KeyName = key.ToString();
		}

		public override void Assign(StreamBase data)
		{
		}

		public override void Populate(StreamBase data)
		{

		}
	}

	public class UInt32Property : AquariusProperty
	{
		public UInt32Property()
		{
			Value = 0U;
		}

		public override void Assign(StreamBase data)
		{
			Value = data.ReadUInt32();
		}

		public override void Populate(StreamBase data)
		{
			data.WriteUInt32((uint)Value);
		}
	}

	public class StringProperty : AquariusProperty
	{
		public StringProperty()
		{
			this.Value = null;
		}

		public override void Assign(StreamBase data)
		{
			this.Value = data.ReadString();
		}

		public override void Populate(StreamBase data)
		{
			data.WriteString((string)this.Value);
		}
	}

	public class UInt16Property : AquariusProperty
	{
		public UInt16Property()
		{
			Value = (UInt16)0;
		}

		public override void Assign(StreamBase data)
		{
			Value = data.ReadUInt16();
		}

		public override void Populate(StreamBase data)
		{
			data.WriteUInt16((UInt16)Value);
		}
	}
}
