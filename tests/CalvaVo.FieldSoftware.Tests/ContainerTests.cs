/*
 * Checks how the IocContainer's Container resolves types from a configuration lambda, and how
 * ArgumentsParser reads command-line arguments. Small local types are used: IPart with two
 * implementations, Assembly1 taking a part and a label, and PartsRegistry, which is found by its
 * type name. Each test builds a fresh container and asserts which concrete type, instance identity
 * or count comes back.
 */
using System;
using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.IocContainer;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    public interface IPart { }
    public class FirstPart : IPart { }
    public class SecondPart : IPart { }
    /// <summary>
    /// No registration supplies the string label, so building this type needs the Ctor rule given
    /// in the constructor-argument test.
    /// </summary>
    public class Assembly1
    {
        public Assembly1(IPart part, string label) { Part = part; Label = label; }
        public IPart Part { get; private set; }
        public string Label { get; private set; }
    }
    public class PartsRegistry : ConfigurationExpression
    {
        public PartsRegistry() { For<IPart>().Use<SecondPart>(); }
    }

    public class ContainerTests
    {
        [Fact]
        public void DefaultNamedAndAllInstancesFollowTheRegistrations()
        {
            // Add with Named registers an extra named instance, and Use sets the default. The
            // unnamed lookup therefore gets SecondPart, while GetAllInstances counts both
            // registrations, 2.
            var container = new Container(config =>
            {
                config.For<IPart>().Add<FirstPart>().Named("first");
                config.For<IPart>().Use<SecondPart>();
            });

            Assert.IsType<SecondPart>(container.GetInstance<IPart>());
            Assert.IsType<FirstPart>(container.GetInstance<IPart>("first"));
            Assert.Equal(2, container.GetAllInstances<IPart>().Count);
            // IContainer resolves to the container itself without any registration.
            Assert.Same(container, container.GetInstance<IContainer>());
        }

        [Fact]
        public void SingletonBuildsOnceAndPlainRegistrationsEachTime()
        {
            var container = new Container(config =>
            {
                config.For<IPart>().Use<FirstPart>().Singleton();
                config.For<SecondPart>().Use<SecondPart>();
            });

            Assert.Same(container.GetInstance<IPart>(), container.GetInstance<IPart>());
            Assert.NotSame(container.GetInstance<SecondPart>(), container.GetInstance<SecondPart>());
        }

        [Fact]
        public void UnknownNameIsAnsweredByOnMissingOrFails()
        {
            var container = new Container(config =>
            {
                config.For<IPart>().Add<FirstPart>().Named("first");
                // OnMissing answers unknown names for IPart only. SecondPart has no such rule, so
                // its named lookup throws.
                config.For<IPart>().OnMissing(name => new SecondPart());
                config.For<SecondPart>().Use<SecondPart>();
            });

            Assert.IsType<SecondPart>(container.GetInstance<IPart>("nothing by this name"));
            Assert.ThrowsAny<Exception>(() => container.GetInstance<SecondPart>("nothing by this name"));
        }

        [Fact]
        public void FuncFactoriesResolveLaterAndByName()
        {
            var container = new Container(config =>
            {
                config.For<IPart>().Use<FirstPart>();
                config.For<IPart>().Add<SecondPart>().Named("second");
            });

            Assert.IsType<FirstPart>(container.GetInstance<Func<IPart>>()());
            // Func<string, IPart> looks an instance up by the name passed at call time, while
            // Func<IPart> gives the default.
            Assert.IsType<SecondPart>(container.GetInstance<Func<string, IPart>>()("second"));
        }

        [Fact]
        public void ConstructorArgumentsComeFromTheContainerOrTheirCtorRule()
        {
            var container = new Container(config =>
            {
                config.For<IPart>().Add<FirstPart>().Named("first");
                // Use with a name makes the named FirstPart the default, and that is what the
                // container injects into Assembly1.Part.
                config.For<IPart>().Use("first");
                config.For<Assembly1>().Use<Assembly1>().Ctor<string>("label", argument => argument.Use("left"));
            });

            var built = container.GetInstance<Assembly1>();
            Assert.IsType<FirstPart>(built.Part);
            Assert.Equal("left", built.Label);
        }

        [Fact]
        public void RegistryByTypeNameIsIncludedAndAnUnknownOneFails()
        {
            var container = new Container(config => config.Registry(typeof(PartsRegistry).FullName));

            Assert.IsType<SecondPart>(container.GetInstance<IPart>());
            // An unknown registry name fails while the container is being built, with
            // TypeLoadException.
            Assert.Throws<TypeLoadException>(() => new Container(config => config.Registry("No.Such.Registry")));
        }

        [Fact]
        public void ArgumentsAreReadByNameAndMissingOnesAreEmpty()
        {
            // Everything after the equals sign is kept, commas and colons included. Keys match
            // regardless of case. A bare word reads as "true", and an absent key reads as the
            // empty string.
            var arguments = new ArgumentsParser(new[] { "page=Kiosk,,Add Device", "Setting=x:1", "verbose" });

            Assert.Equal("Kiosk,,Add Device", arguments["page"]);
            Assert.Equal("x:1", arguments["setting"]);
            Assert.Equal("true", arguments["verbose"]);
            Assert.Equal(string.Empty, arguments["missing"]);
        }
    }
}
