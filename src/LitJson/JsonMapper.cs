/*
 * Declares shared LitJson types: a condition enum, member metadata and delegates for exporting
 * values, importing values and creating wrappers.
 */
using System;
using System.Reflection;

namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	internal struct PropertyMetadata
	{
		public MemberInfo Info;

		/// <summary>
		/// Marks whether Info refers to a field rather than a property.
		/// </summary>
		public bool IsField;

		public Type Type;
	}

	internal delegate void ExporterFunc(object obj, JsonWriter writer);

	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

	internal delegate object ImporterFunc(object input);

	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	public delegate IJsonWrapper WrapperFactory();
}
