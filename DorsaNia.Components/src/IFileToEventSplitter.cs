/*
 * Contract for a file source that is initialized with a generator context, given a file by name or
 * by name and content, and enumerated.
 */
namespace DorsaNia.Components
{
	using System;
	using System.Collections;
	using DorsaNia.API;

	/// <summary>
	/// Description résumée de IFileToEventSplitter.
	/// </summary>
	public interface IFileToEventSplitter : IEnumerable, IEnumerator
	{
		void Initialize(GeneratorContext context);
		void SetFile(string fileName, string fileContent);
		void SetFile(string fileName);
		void Close();
		Type EventType{get;}
		bool CanReadFile{get;}

	}
}
