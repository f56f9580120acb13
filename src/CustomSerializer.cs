using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json.Nodes;
using elbeRo.Serialization;
using UnityEngine;

/// <summary>
/// Turns [DataContract] object graphs (profiles, records, settings values) into JSON text and back.
/// The text is written with the data contract JSON serializer. The root and every object whose type differs
/// from the declared type carry a "__type" hint, and every [DataContract] type of the loaded assemblies is a
/// known type, so polymorphic records round-trip.
/// When <see cref="TypeReplacer"/> is set, type hints that no known type answers to (renamed or moved classes
/// in old saves) are offered to it before reading.
/// </summary>
public static class CustomSerializer
{
	private const string DefaultContractNamespace = "http://schemas.datacontract.org/2004/07/";
	private const string TypeHintKey = "__type";

	private static readonly object sync = new object();
	private static readonly Dictionary<Type, DataContractJsonSerializer> writers = new Dictionary<Type, DataContractJsonSerializer>();
	private static readonly Dictionary<Type, DataContractJsonSerializer> readers = new Dictionary<Type, DataContractJsonSerializer>();
	private static List<Type> knownTypes;
	private static Dictionary<Type, string> typeHints;
	private static Dictionary<string, Type> typesByName;

	static CustomSerializer()
	{
		AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => Reset();
	}

	/// <summary>
	/// Optional hook that maps the (assembly name, full type name) of a type hint that no known type
	/// answers to onto an existing type. The assembly name given to it is empty: the text does not hold one.
	/// </summary>
	public static AbstractCustomSerializationTypeReplacer TypeReplacer { get; set; }

	#region Serialize

	/// <summary>
	/// Serializes the object graph to JSON text. The root carries its type, so that the non-generic
	/// <see cref="DeserializeFromString(string)"/> can read it back.
	/// </summary>
	public static string SerializeToString(object obj)
	{
		if (obj == null)
			return "null";

		DataContractJsonSerializer serializer = GetSerializer(writers, obj.GetType(), typeof(object));
		using (MemoryStream stream = new MemoryStream())
		{
			serializer.WriteObject(stream, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	#endregion

	#region Deserialize

	/// <summary>
	/// Reads an object of type T from JSON text. Logs the error and returns default(T) if the text cannot be read.
	/// </summary>
	public static T DeserializeFromString<T>(string text)
	{
		object result = DeserializeFromString(text, typeof(T));
		return result is T ? (T)result : default(T);
	}

	/// <summary>
	/// Reads an object from JSON text; its type comes from the text (the root type hint, or the JSON value kind
	/// for plain numbers, strings and booleans).
	/// </summary>
	public static object DeserializeFromString(string text)
	{
		return DeserializeFromString(text, typeof(object));
	}

	/// <summary>
	/// Reads an object of the given type from JSON text. Logs the error and returns null if the text cannot be read.
	/// </summary>
	public static object DeserializeFromString(string text, Type type)
	{
		if (string.IsNullOrEmpty(text))
			return null;

		try
		{
			if (TypeReplacer != null)
				text = ReplaceTypeHints(text);

			DataContractJsonSerializer serializer = GetSerializer(readers, type, type);
			using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
			{
				return serializer.ReadObject(stream);
			}
		}
		catch (Exception e)
		{
			if (!(e is SerializationException || e is InvalidCastException || e is System.Xml.XmlException
				|| e is System.Text.Json.JsonException || e is FormatException || e is ArgumentException))
				throw;

			Debug.LogError(string.Format("CustomSerializer: cannot read {0}: {1}", type.Name, e.Message));
			return null;
		}
	}

	#endregion

	#region Known types

	/// <summary>
	/// Forgets the gathered known types and serializers (called when an assembly is loaded).
	/// </summary>
	private static void Reset()
	{
		lock (sync)
		{
			knownTypes = null;
			typeHints = null;
			typesByName = null;
			writers.Clear();
			readers.Clear();
		}
	}

	private static DataContractJsonSerializer GetSerializer(Dictionary<Type, DataContractJsonSerializer> cache, Type type, Type rootType)
	{
		lock (sync)
		{
			DataContractJsonSerializer serializer;
			if (!cache.TryGetValue(type, out serializer))
			{
				GatherKnownTypes();

				List<Type> types = knownTypes;
				if (type != typeof(object) && !typeHints.ContainsKey(type))
				{
					types = new List<Type>(knownTypes);
					types.Add(type);
				}

				serializer = new DataContractJsonSerializer(rootType, new DataContractJsonSerializerSettings()
				{
					KnownTypes = types,
					EmitTypeInformation = EmitTypeInformation.AsNeeded,
					DateTimeFormat = new DateTimeFormat("o")
				});
				cache[type] = serializer;
			}
			return serializer;
		}
	}

	/// <summary>
	/// Collects the non-generic [DataContract] types of the loaded assemblies (one per contract name).
	/// </summary>
	private static void GatherKnownTypes()
	{
		if (knownTypes != null)
			return;

		// Gathered into locals: reading attributes may load assemblies, which calls Reset.
		List<Type> types = new List<Type>();
		Dictionary<Type, string> hints = new Dictionary<Type, string>();
		Dictionary<string, Type> byName = new Dictionary<string, Type>();
		HashSet<string> contractNames = new HashSet<string>();

		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		for (int i = 0; i < assemblies.Length; i++)
		{
			Assembly assembly = assemblies[i];
			if (assembly.IsDynamic || IsFrameworkAssembly(assembly.GetName().Name))
				continue;

			Type[] assemblyTypes;
			try
			{
				assemblyTypes = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				assemblyTypes = e.Types;
			}

			for (int j = 0; j < assemblyTypes.Length; j++)
			{
				Type type = assemblyTypes[j];
				if (type == null || type.ContainsGenericParameters)
					continue;

				DataContractAttribute contract = type.GetCustomAttribute<DataContractAttribute>(false);
				if (contract == null)
					continue;

				string name = contract.Name ?? GetNestedName(type);
				string ns = contract.Namespace ?? DefaultContractNamespace + type.Namespace;
				if (!contractNames.Add(ns + ":" + name))
					continue;

				types.Add(type);
				hints[type] = ns.StartsWith(DefaultContractNamespace, StringComparison.Ordinal)
					? name + ":#" + ns.Substring(DefaultContractNamespace.Length)
					: name + ":" + ns;
				byName[type.FullName.Replace('+', '.')] = type;
			}
		}

		knownTypes = types;
		typeHints = hints;
		typesByName = byName;
	}

	private static bool IsFrameworkAssembly(string name)
	{
		return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
			|| name == "mscorlib" || name == "netstandard";
	}

	private static string GetNestedName(Type type)
	{
		return type.DeclaringType != null ? GetNestedName(type.DeclaringType) + "." + type.Name : type.Name;
	}

	#endregion

	#region Type replacement

	private static string ReplaceTypeHints(string text)
	{
		lock (sync)
		{
			GatherKnownTypes();
		}

		JsonNode root = JsonNode.Parse(text);
		return ReplaceTypeHints(root) ? root.ToJsonString() : text;
	}

	private static bool ReplaceTypeHints(JsonNode node)
	{
		bool changed = false;

		JsonObject obj = node as JsonObject;
		if (obj != null)
		{
			string hint;
			JsonValue value = obj[TypeHintKey] as JsonValue;
			if (value != null && value.TryGetValue(out hint))
			{
				string replacement = ReplaceTypeHint(hint);
				if (replacement != null)
				{
					obj[TypeHintKey] = replacement;
					changed = true;
				}
			}

			foreach (KeyValuePair<string, JsonNode> pair in obj)
			{
				if (pair.Value != null && ReplaceTypeHints(pair.Value))
					changed = true;
			}
		}

		JsonArray array = node as JsonArray;
		if (array != null)
		{
			for (int i = 0; i < array.Count; i++)
			{
				if (array[i] != null && ReplaceTypeHints(array[i]))
					changed = true;
			}
		}

		return changed;
	}

	/// <summary>
	/// Returns the hint of the type the replacer maps an unknown hint ("Name:#Namespace") onto, or null.
	/// </summary>
	private static string ReplaceTypeHint(string hint)
	{
		// Taken under the lock: a loading assembly (also one that the lookup below loads) resets the tables.
		Dictionary<Type, string> hints;
		Dictionary<string, Type> byName;
		lock (sync)
		{
			GatherKnownTypes();
			hints = typeHints;
			byName = typesByName;
		}

		if (hints.ContainsValue(hint))
			return null;

		int separator = hint.IndexOf(':');
		if (separator < 0)
			return null;

		string name = hint.Substring(0, separator);
		string ns = hint.Substring(separator + 1);
		if (ns.StartsWith("#", StringComparison.Ordinal))
			ns = ns.Substring(1);
		else if (ns.StartsWith(DefaultContractNamespace, StringComparison.Ordinal))
			ns = ns.Substring(DefaultContractNamespace.Length);

		string assemblyName = string.Empty;
		string typeName = ns.Length > 0 ? ns + "." + name : name;
		if (!TypeReplacer.ReplaceType(ref assemblyName, ref typeName))
			return null;

		Type type;
		if (string.IsNullOrEmpty(assemblyName))
			byName.TryGetValue(typeName.Replace('+', '.'), out type);
		else
			type = Type.GetType(typeName + ", " + assemblyName, false);

		string replacement;
		return type != null && hints.TryGetValue(type, out replacement) ? replacement : null;
	}

	#endregion
}
