/*
 * Completes once any NPC among the owner's targets is waiting for its quest and that quest is
 * ready. With AddItems set, a waiting NPC's quest that is not ready is handled by silently
 * granting each task's shortfall, and the stage then completes without checking again. Begin runs
 * this test once at once. It then repeats the test on every item update and whenever a customer
 * that was not yet waiting raises OnArrived.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tutorial;
using System.Collections.Generic;
using UnityEngine;

public class TutorialConditionQuestDone : TutorialCondition
{
	public const string Name = "Conditions/QuestDoneNPC";

	public bool AddItems;

	List<EntityNPC> customers;

	protected override void Begin()
	{
		// With no targets, or with no NPCs among them, the stage logs an error and completes
		// immediately.
		if(Owner.Targets.Count == 0)
		{
			Debug.LogError("No targets selected. Can't select a quest");
			Complete();
			return;
		}

		customers = new List<EntityNPC>();
		// Walking backwards leaves customers in reverse target order, which sets which NPC is
		// tested first.
		for(int i = Owner.Targets.Count - 1; i >= 0; i--)
		{
			EntityNPC ec;

			ec = Owner.Targets[i] as EntityNPC;

			if(ec != null)
			{
				customers.Add(ec);
			}
		}

		if(customers.Count == 0)
		{
            Debug.LogError("No customers selected! Aborting!");
            Complete();
            return;
        }

		Player.Current.Items.ItemsUpdatedEvent += ItemsCheck;

		foreach(EntityNPC c in customers)
		{
			if(c.IsWaitingForQuest)
			{
				if(!c.Quest.ready)
				{
					if(AddItems)
					{
						foreach(QuestTask q in c.Quest.tasks)
						{
							int cnt = Player.Current.Items.NotEnought(q.itemID, q.itemCount);

							if(cnt > 0)
								Player.Current.Items.AddItem(q.itemID, cnt, null, StatisticTag.TUTORIAL, ProcessMethod.NoCheck, DisplayType.Hidden);
						}
					}
					else
					{
						continue;
					}
				}
				Complete();
				return;
			}
			else
			{
				// Only NPCs that are not yet waiting get an arrival handler; End removes it from
				// every customer.
				c.OnArrived += CustomerCheck;
			}
		}
	}

	void ItemsCheck(int _pId, int _pCount, StatisticTag pStatisticTag)
	{
		Check();
	}
	void CustomerCheck(EntityNPC _entityCustomer)
	{
		Check();
	}

	void Check()
	{
		foreach(EntityNPC c in customers)
		{
			if(c.IsWaitingForQuest)
			{
				if(!c.Quest.ready)
				{
					if(AddItems)
					{
                        foreach(QuestTask q in c.Quest.tasks)
                        {
                            int cnt = Player.Current.Items.NotEnought(q.itemID, q.itemCount);

                            if(cnt > 0)
                                Player.Current.Items.AddItem(q.itemID, cnt, null, StatisticTag.TUTORIAL, ProcessMethod.NoCheck, DisplayType.Hidden);
                        }
                    }
                    else
                    {
						continue;
					}
                }
				Complete();
				return;
			}
		}
	}

	protected override void End()
	{
		Player.Current.Items.ItemsUpdatedEvent -= ItemsCheck;
		if(customers != null)
		{
			foreach(EntityNPC c in customers)
			{
				c.OnArrived -= CustomerCheck;
			}
		}
		customers = null;
	}
}
