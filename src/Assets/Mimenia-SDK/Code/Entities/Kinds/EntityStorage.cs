using Mimenia.SDK.Entities;

/// <summary>
/// The player's storage building (barn).
/// </summary>
public class EntityStorage : EntityBase
{
}
