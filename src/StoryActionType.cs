/// <summary>
/// Story actions numbered from 1: Talk is 1 and UseItem is 2.
/// </summary>
public enum StoryActionType
{
	Talk = 1,
	UseItem = 2,
}
