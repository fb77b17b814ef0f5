/// <summary>
/// Names of the texts of the tag editor, read through AppServices.GetString.
/// </summary>
internal static class AssociatorResources
{
	internal const string MessageboxRemoveTag = nameof(MessageboxRemoveTag);
	internal const string MessageboxTagFormTitle = nameof(MessageboxTagFormTitle);
	internal const string TagCreationErrorNotFoundPhoto = nameof(TagCreationErrorNotFoundPhoto);
	internal const string MessageboxTagErrorPrefix = nameof(MessageboxTagErrorPrefix);
	internal const string TagFormTitle = nameof(TagFormTitle);
}
