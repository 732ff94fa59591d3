using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
/// <summary>
/// Makes the target customer matching the chosen entity type play its greeting with the item's
/// icon.
/// </summary>
public class TutorialActionPlayHello : TutorialAction
{
	public new const string Name = "Entities/PlayHelloTargetMob";

	[DatabaseEntryFilter("Customer")]
	public EntityData Customer;

	public ItemData item;

	protected override void Begin()
	{
		EntityCustomer entityCustomer = null;
		foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
		{
			// If several targets match, the last one in the list is used; none matching skips the
			// greeting.
			if (target.EntityData.Equals(Customer))
			{
				entityCustomer = (EntityCustomer)target;
			}
		}
		if (entityCustomer != null)
		{
			entityCustomer.PlayHello(item.icon);
		}
		Complete();
	}
}
