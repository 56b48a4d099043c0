/// <summary>
/// Callback invoked when the language changes, for language-linked data.
/// </summary>
public interface ILanguageLinkedData
{
		void OnLanguageChanged();
}
