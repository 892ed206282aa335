/*
 * Builds the default IoC registrations for the field software. Loaders are singletons and are also
 * returned as the collections they enumerate. The two serial devices, an IR head and a GPS
 * receiver, are built from the first Settings.DeviceSettings entry whose "Type" matches, with
 * fallbacks for missing port numbers and unknown parity or stop-bit names. Passwords use a salted
 * SHA1 encoder over ASCII, and a fresh settings object gets a salted default password through the
 * same algorithm.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Media;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Security;

namespace CalvaVo.FieldSoftware
{
	/// <summary>
	/// Creates a configuration for the IoC container, for the typical, default configurations of the field software
	/// </summary>
	public class FieldSoftwareConfiguration : IocContainer.ConfigurationExpression
	{
		public FieldSoftwareConfiguration()
		{
			// Keeps the generated resource strings in the same culture as GlobalResources whenever
			// it changes.
			GlobalResources.OnCultureChangedActions.Add(
				value =>
				{
					Properties.Resources.Culture = value;
				});
			For<CultureInfo>().Use<CultureInfo>(() => GlobalResources.Culture);
			For<GasDriveCircleLoader>().Use<GasDriveCircleLoader>().Singleton();
			// The loader singleton itself is handed out as the collection, so every consumer
			// shares one loaded set.
			For<IEnumerable<GasDriveCircle>>().Use<GasDriveCircleLoader>(context => context.GetInstance<GasDriveCircleLoader>());
			For<TestCircleLoader>().Use<TestCircleLoader>().Singleton();
			For<IEnumerable<TestCircle>>().Use<TestCircleLoader>(context => context.GetInstance<TestCircleLoader>());
			For<IMediator>().Use<Mediator>().Singleton();
			For<ISoundPlayer>().Use<EmbeddedResourceSoundPlayer>();

			For<Settings>().Use<Settings>().Singleton();

			// The constructor delegate maps any key to StopBits.One; the listed entries turn
			// setting names into enum values.
			For<LazyDictionary<string, StopBits>>().Use(context => new LazyDictionary<string, StopBits>(key => StopBits.One) {
				{"None", StopBits.None},
				{"One", StopBits.One},
				{"OnePointFive", StopBits.OnePointFive},
				{"Two", StopBits.Two}
			});
			// Same scheme for parity, with Parity.None from the constructor delegate.
			For<LazyDictionary<string, Parity>>().Use(context => new LazyDictionary<string, Parity>(key => Parity.None) {
				{"Even", Parity.Even},
				{"Mark", Parity.Mark},
				{"None", Parity.None},
				{"Odd", Parity.Odd},
				{"Space", Parity.Space}
			});
			// Registered by name, then made the default below. A missing "IR Head" entry throws
			// ApplicationException at resolve time. Unparsable BaudRate or DataBits fall back to
			// 9600 and 8, and Parity and StopBits are trimmed before lookup.
			For<ISuspendedCommunications>().Add(context => {
				var deviceSettings = context.GetInstance<Settings>().DeviceSettings.FirstOrDefault(item => item.ContainsKey("Type") && string.Equals(item["Type"], "IR Head"));
				if (deviceSettings == null) throw new ApplicationException(Properties.Resources.Device_IR_Head_is_not_configured);
				var portName = deviceSettings["Port"];
				var baudRate = deviceSettings["BaudRate"].ToInt32() ?? 9600;
				var parity = context.GetInstance<LazyDictionary<string, Parity>>()[deviceSettings["Parity"].NullableTrim()];
				var dataBits = deviceSettings["DataBits"].ToInt32() ?? 8;
				var stopBits = context.GetInstance<LazyDictionary<string, StopBits>>()[deviceSettings["StopBits"].NullableTrim()];
				return new ConfiguredRawIRSerialCommunications(portName, baudRate, parity, dataBits, stopBits);
			}).Named("IR Head");
			For<ISuspendedCommunications>().Use("IR Head");
			// Same settings rules as the IR head, but the port is wrapped as a plain SerialPort
			// inside GpsCommunication.
			For<IGpsCommunication>().Use<IGpsCommunication>(context => {
				var deviceSettings = context.GetInstance<Settings>().DeviceSettings.FirstOrDefault(item => item.ContainsKey("Type") && string.Equals(item["Type"], "GPS"));
				if (deviceSettings == null) throw new ApplicationException(Properties.Resources.Device_GPS_is_not_configured);
				var portName = deviceSettings["Port"];
				var baudRate = deviceSettings["BaudRate"].ToInt32() ?? 9600;
				var parity = context.GetInstance<LazyDictionary<string, Parity>>()[deviceSettings["Parity"].NullableTrim()];
				var dataBits = deviceSettings["DataBits"].ToInt32() ?? 8;
				var stopBits = context.GetInstance<LazyDictionary<string, StopBits>>()[deviceSettings["StopBits"].NullableTrim()];
				return new GpsCommunication(new SerialPortRawCommunications(new SerialPort(portName, baudRate, parity, dataBits, stopBits)));
			});
			// Device managers are named with the same strings used as device "Type" values.
			For<IDeviceManager>().Add<IRDeviceManager>().Named("IR Head");
			For<IDeviceManager>().Add<GpsDeviceManager>().Named("GPS");

			// Supplies the encoder's hashAlgo and encoding constructor arguments: SHA1 and ASCII.
			For<IPasswordEncoder>().Use<SelectableHashedPasswordEncoder>().Ctor<HashAlgorithm>("hashAlgo", ctorConfig => ctorConfig.Use<HashAlgorithm>(() => HashAlgorithm.Create("SHA1"))).Ctor<Encoding>("encoding", ctorConfig => ctorConfig.Use<Encoding>(Encoding.ASCII));
			// Salt is generated first because the encoding reads it back from settings; algorithm
			// and encoding match the registered encoder, so that encoder can verify the default
			// password.
			Settings.DefaultAssignments.Add("Password", settings => {
				var encoder = new SelectableHashedPasswordEncoder(HashAlgorithm.Create("SHA1"), Encoding.ASCII);
				settings["PasswordSalt"] = encoder.GenerateNewSalt();
				settings["Password"] = encoder.EncodePassword("CHANGE_ME", settings["PasswordSalt"]);
			});
		}
	}
}
