/*
 * An entity kind that adds nothing to EntityBase.
 */
using Mimenia.SDK.Entities;

public class EntityStorage : EntityBase
{
}
