/*
 * Keeps named stream and string resources behind a shared culture. Each name maps to a factory in
 * a LazyDictionary, and names that were never registered get a factory that yields null. Setting
 * Culture runs every OnCultureChangedActions callback with the new value. String factories read
 * Culture when they are called, so later lookups follow the change. GetString falls back to
 * returning the name itself when the lookup gives null.
 */
using CalvaVo.FieldSoftware.Collections; using System; using System.Collections.Generic; using System.Globalization; using System.IO; using System.Linq; using System.Reflection; using System.Resources;
namespace CalvaVo.FieldSoftware { public static class GlobalResources { private static CultureInfo culture;
private static LazyDictionary<string, Func<Stream>> streamResourceCreators = new LazyDictionary<string, Func<Stream>>(key =>

    () => null 
    );
private static LazyDictionary<string, Func<string>> stringResourceCreators = new LazyDictionary<string, Func<string>>(key =>

    () => null 
    );
public static CultureInfo Culture { get { return culture; } set { culture = value; OnCultureChangedActions.ForEach(item => item(value)); } }

public static IList<Action<CultureInfo>> OnCultureChangedActions { get; private set; }

static GlobalResources() { OnCultureChangedActions = new List<Action<CultureInfo>>(); }

public static string RegisterFileResource(string fileName) { string returnValue = string.Empty; if(string.IsNullOrEmpty(fileName)) { return returnValue; }

var sourceFile = new FileInfo(fileName);
if(sourceFile.Exists)
{
    //This stream will stay open for the duration of the application.
    var cachedStream = new MemoryStream();
    using(var stream = sourceFile.OpenRead())
    { stream.CopyTo(cachedStream); }
    // The key is the file name without its directory, and that key is returned. The same
    // MemoryStream is rewound and handed out on every request, so disposing it would break later
    // lookups.
    streamResourceCreators[returnValue = sourceFile.Name] = () => { cachedStream.Seek(0, SeekOrigin.Begin); return cachedStream; };
}
return returnValue; }

/// <summary>
/// A manifest name matches when its last two dot-separated parts equal the name, for example
/// "A.B.logo.png" for "logo.png". The search runs on each GetStream call and yields null when
/// nothing matches.
/// </summary>
public static void RegisterResourceStreams(Assembly assembly, params string[] names) { foreach(var name in names) { var localName = name; streamResourceCreators[localName] = () => { var fullName = assembly.GetManifestResourceNames().FirstOrDefault(token => token.Split(new[] { '.' }).Skip(Math.Max(0, token.Split(new[] { '.' }).Length - 2)).Take(2).DelimitStrings(".").Equals(localName)); return string.IsNullOrEmpty(fullName) ? null : assembly.GetManifestResourceStream(fullName); }; } }

/// <summary>
/// Names are sanitized here and in GetString, so both sides use the same key form.
/// </summary>
public static void RegisterResourceStrings(ResourceManager manager, params string[] names) { foreach(var item in names) { var localName = item.SanitizeResourceKey(); stringResourceCreators[localName] = () => manager.GetString(localName, Culture); } }

public static Stream GetStream(string name) { return streamResourceCreators[name](); }

public static string GetString(string name) { return stringResourceCreators[name.SanitizeResourceKey()]() ?? name; } } }
