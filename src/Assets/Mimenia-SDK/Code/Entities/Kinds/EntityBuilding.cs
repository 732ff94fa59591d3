using Mimenia.SDK.Entities;

/// <summary>
/// A building with no behaviour of its own (factory, port, trading ship): its components do the work.
/// </summary>
public class EntityBuilding : EntityBase
{
}
