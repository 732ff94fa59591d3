/*
 * Tracks a player's item inventory as a saved component: a list of Item records with counts, a
 * storage capacity that grows with an upgrade level, and a per-id array of flags for items the
 * player has already seen. Additions go through AddItem, which checks capacity according to a
 * ProcessMethod, changes the count, marks first sightings and then raises statistic, instance and
 * static events. Removals check that enough is held before they change anything. Visual
 * end-of-update events can be buffered in a shared stack of EffectStack frames between
 * EffectDelayBegin and EffectDelayEnd and replayed later with EffectDelayExecute. Deserialize must
 * run before any AddItem because it allocates the seen-flag array, and Serialize writes the same
 * "i", "s" and "lv" keys that Deserialize reads.
 */
using JetBrains.Annotations;
using Prime31;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Holds an int as two serialized fields, Value and cnt1, whose sum is the logical count. Every
    /// write draws a fresh offset, so the stored Value differs from the count it represents, and it
    /// changes on each assignment even when the count stays the same.
    /// </summary>
    [Serializable]
    public struct ProtectedValue
    {
        /// <summary>
        /// Cursor into _randomValues. It is static, so all ProtectedValue instances advance one
        /// shared sequence.
        /// </summary>
        static int _randomNum = 0;
        static readonly sbyte[] _randomValues = new sbyte[] { 1, -51, 110, 51, 2, 92, 123, 23, 94, 97, 13, -55, -98, 53, 11, -80, -1, 1, 56, 14, -87, 23 };
        [SerializeField]
        int Value;
        [SerializeField]
        sbyte cnt1;
        /// <summary>
        /// Advances the cursor before reading, so the first draw after load uses index 1, not 0.
        /// The modulo wraps the cursor back to the start of the table.
        /// </summary>
        static sbyte random
        {
            get
            {
                _randomNum = (_randomNum + 1) % _randomValues.Length;
                return _randomValues[_randomNum];
            }
        }

        /// <summary>
        /// Both fields are zeroed first because a struct constructor must assign every field before
        /// calling the count setter.
        /// </summary>
        public ProtectedValue(int cnt)
        {
            Value = 0;
            cnt1 = 0;
            count = cnt;
        }

        /// <summary>
        /// The setter stores value minus the offset in Value, and the getter adds the offset back.
        /// For a count of 10 and an offset k, Value holds 10 − k and the getter returns 10. In
        /// unchecked int arithmetic the subtraction and addition wrap symmetrically, so extreme
        /// values still come back unchanged.
        /// </summary>
        public int count
        {
            get { return Value + cnt1; }
            set
            {
                cnt1 = random;
                Value = value - cnt1;
            }
        }

        public void Add(int cnt)
        {
            count += cnt;
        }

        public void Dec(int cnt)
        {
            count -= cnt;
        }


        /// <summary>
        /// The operand is a copy, so the incremented struct has to be returned for the caller's
        /// variable to change. The count setter also draws a new offset here.
        /// </summary>
        public static ProtectedValue operator ++(ProtectedValue _value)
        {
            _value.count++;
            return _value;
        }

        public static ProtectedValue operator --(ProtectedValue _value)
        {
            _value.count--;
            return _value;
        }

        /// <summary>
        /// These conversions let a ProtectedValue be used where an int is expected and be assigned
        /// from an int. Each conversion from int builds a new value with a new offset.
        /// </summary>
        public static implicit operator int(ProtectedValue _value)
        {
            return _value.count;
        }

        public static implicit operator ProtectedValue(int _value)
        {
            return new ProtectedValue(_value);
        }


        public override string ToString()
        {
            return count.ToString();
        }
    }

    /// <summary>
    /// Inventory component stored with the player's save. It keeps the live item list, the storage
    /// level, the seen-item flags and the sums of requested items reported by requester components.
    /// </summary>
    public class PlayerItems : PlayerStored
    {
        /// <summary>
        /// One buffered end-of-update notification. It keeps every argument that
        /// ItemUpdatedEventEnd would have received so the call can be replayed unchanged.
        /// </summary>
        public class OnItemUpdateStack
        {
            public int ID;
            public int Count;
            public GameObject Object;
            public DisplayType Type;
            public bool IsFirstItem;

            public OnItemUpdateStack(int _id, int _count, GameObject _o, DisplayType _type, bool _isFirstItem)
            {
                ID = _id;
                Count = _count;
                Object = _o;
                Type = _type;
                IsFirstItem = _isFirstItem;
            }
        }

        /// <summary>
        /// A single delay frame. OnItemsUpdate appends to the frame on top of the shared stack
        /// while at least one frame is open.
        /// </summary>
        public class EffectStack
        {
            public List<OnItemUpdateStack> Stack = new List<OnItemUpdateStack>();
        }

        /// <summary>
        /// Implemented by components on the player that ask for item quantities. Raising OnUpdate
        /// makes the inventory sum their requests again.
        /// </summary>
        public interface IItemRequester
        {
            event Action OnUpdate;
            int GetItemRequested(int _itemId);
        }



        /// <summary>
        /// Raised from OnItemsUpdate for every add, remove or set, before the instance events, and
        /// never delayed by an effect frame.
        /// </summary>
        public static event Action<int, int, GameObject, Plugins.StatisticTag> OnGlobalItemsUpdate;
        public static Action<IAP.VirtualGood> OnGlobalPurchased;
        /// <summary>
        /// Raised by AddItem and RemoveItem with a signed change, negative for removals.
        /// SetItemCount does not raise it.
        /// </summary>
        public static Action<int, int, Plugins.StatisticTag> OnPlayerItemsUpdateStatistic;

        //On global storage space up UI must be evoked somewhere foreground, can't let Player GameObject do this
        public static event Action<GameObject, int> OnGlobalStorageUp;


        
        [UnityEngine.Tooltip("Список ресурсов")]
        [UnityEngine.ContextMenuItemAttribute("Sort by Names", "SortByName")]
        [SerializeField] List<Item> itemsDefault = new List<Item>();

        /// <summary>
        /// Live inventory, filled only by Deserialize and GetItemForced. Entries with a zero count
        /// may sit here, and Serialize skips them.
        /// </summary>
        List<Item> items = new List<Item>();
        /// <summary>
        /// Indexed by item id and sized maxID + 1 in Deserialize. A true entry means the item was
        /// already seen, so AddItem reports IsFirstItem only on the first gain of an id.
        /// </summary>
        bool[] shownItems;

        [UnityEngine.Header("Storage upgrade stats")]
        [UnityEngine.Tooltip("Начальная вместимость склада")]
        [SerializeField] int defaultSize = 60;
        [UnityEngine.Tooltip("Дополнительное место при улучшении")]
        [SerializeField] int bonusSize = 20;
        [UnityEngine.Tooltip("Ресурсы необходимые для улучшения склада")]
        [SerializeField] List<Item> upgradeItems = new List<Item>();

        [UnityEngine.Tooltip("Уровень склада")]
        [UnityEngine.SerializeField] int storageLevel = 0;


        #region Size

        /// <summary>
        /// Capacity grows linearly with the level. With a default of 60, a bonus of 20 and level 2,
        /// Size is 100 and NextSize is 120.
        /// </summary>
        public int Size { get { return defaultSize + bonusSize * storageLevel; } }
        public int NextSize { get { return defaultSize + bonusSize * (storageLevel + 1); } }

        /// <summary>
        /// Each upgrade cost is 1 plus the configured count times the current level. A configured
        /// count of 5 gives a price of 1 at level 0 and 16 at level 3, so the first upgrade always
        /// costs one of each listed item.
        /// </summary>
        public List<Item> UpgradePrice()
        {
            List<Item> result = new List<Item>();
            foreach (Item it in upgradeItems)
            {
                result.Add(new Item(it.id, 1 + (int)it.Count * storageLevel));
            }

            return result;
        }

        /// <summary>
        /// RemoveItems is all or nothing, so the level rises and the global event fires only when
        /// the whole price was taken.
        /// </summary>
        public bool TryUpgrade(GameObject pStorage)
        {
            var list = UpgradePrice();
            if (this.RemoveItems(list, pStorage, Plugins.StatisticTag.SLOTBUY))
            {
                storageLevel++;
                OnGlobalStorageUp.Execute(pStorage, storageLevel);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Used space counts the weight of every non-weightless item plus whatever the player's
        /// entities report as stored. AddItem and CanAddItem compare this against an item's
        /// maxCapacity.
        /// </summary>
        public int StorageItemsCount()
        {
            return totalCount() + Player.Current.Entities.storageCount();
        }

        #endregion

        public override bool CanSave() { return true; }

        /// <summary>
        /// These getters go through GetItemForced, so reading a currency the player never had adds
        /// a zero-count entry for it to the list.
        /// </summary>
        public Item Coins { get { return GetItemForced(ItemDatabase.instance.basicCurrencyId); } }
        public Item Joy { get { return GetItemForced(ItemDatabase.instance.secondaryCurrency.id); } }
        public Item Experience { get { return GetItemForced(ItemDatabase.instance.expId); } }
        public Item Gems { get { return GetItemForced(ItemDatabase.instance.bankCurrencyId); } }

        public const string NameShort = "it";
        public const string NameFull = "Items";

        public override string GetNameShort() { return NameShort; }

        public override string GetNameFull() { return NameFull; }

        public event PlayerItemsHandler ItemsUpdatedEvent;
        public event PlayerItemsHandlerVisual ItemUpdatedEventEnd;

        public static event PlayerItemsHandlerGlobal ItemsUpdatedEventGlobal;
        public static event PlayerItemsHandlerVisualGlobal ItemUpdatedEventEndGlobal;




        /// <summary>
        /// Forwards each instance event to the matching static event and adds the owning Player, so
        /// listeners can follow every inventory without subscribing to each one.
        /// </summary>
        void Awake()
        {
            this.ItemsUpdatedEvent += (_id, _count, _tag) =>
            {
                if (ItemsUpdatedEventGlobal != null)
                    ItemsUpdatedEventGlobal(Player, _id, _count, _tag);
            };
            this.ItemUpdatedEventEnd += (_id, _count, _o, _type, _time) =>
            {
                if (ItemUpdatedEventEndGlobal != null)
                    ItemUpdatedEventEndGlobal(Player, _id, _count, _o, _type, _time);
            };
        }
        /// <summary>
        /// Summed requested quantity per item id, sized maxID + 1 in Start. RefreshRequestList
        /// rebuilds it and ResetRequesters zeroes it.
        /// </summary>
        int[] requestCount;
        IItemRequester[] requesters;
        /// <summary>
        /// Requesters are taken from the Player's components once, here. Components added later are
        /// not subscribed and are left out of the sums.
        /// </summary>
        void Start()
        {
            requesters = Player.GetComponents<IItemRequester>();
            foreach (var r in requesters)
                r.OnUpdate += RefreshRequestList;
            requestCount = new int[ItemDatabase.instance.maxID + 1];
            Player.OnBeforeLoad += ResetRequesters;
        }

        void OnDestroy()
        {
            Player.OnBeforeLoad -= ResetRequesters;
        }

        /// <summary>
        /// Clears the request sums before a load so that quantities from the previous state do not
        /// carry over.
        /// </summary>
        void ResetRequesters(Player _player, bool _isFirstLoad)
        {
            for (int i = requestCount.Length - 1; i >= 0; i--)
                requestCount[i] = 0;
        }

        /// <summary>
        /// Rebuilds every id's sum from scratch by asking each requester about every id. The work
        /// therefore grows with the number of requesters times maxID.
        /// </summary>
        void RefreshRequestList()
        {
            for (int i = requestCount.Length - 1; i >= 0; i--)
                requestCount[i] = 0;
            for (int j = requesters.Length - 1; j >= 0; j--)
                for (int i = requestCount.Length - 1; i >= 0; i--)
                    requestCount[i] += requesters[j].GetItemRequested(i);
            return;
        }

        /// <summary>
        /// Reads the cached sum, passing 0 as the fallback to the Get helper.
        /// </summary>
        public int GetItemRequested(int _itemId)
        {
            return requestCount.Get(_itemId, 0);
        }

        public int GetItemRequested(IItemRequester _requester, int _itemId)
        {
            return _requester.GetItemRequested(_itemId);
        }

        /// <summary>
        /// Scales each item's count in place by the multiplier through Item.BoostItems.
        /// </summary>
        public static void MultResources(List<Item> _resources, float _multiplier)
        {
            Item.BoostItems(_resources, _multiplier, false);
        }

        /// <summary>
        /// Merges addItems into destinationList. An entry that matches under Item's == operator is
        /// combined with Item's + operator, and an entry with no match is appended as a clone so
        /// later changes do not touch the caller's items. A null destination is replaced by a new
        /// list through a recursive call, so the result is never null.
        /// </summary>
        [NotNull]
        public static List<Item> AddItemsToListWithoutDuplicates(IList<Item> addItems, List<Item> destinationList = null)
        {
            if (addItems == null || addItems.Count == 0)
                return destinationList ?? new List<Item>();
            if (destinationList == null)
            {
                return AddItemsToListWithoutDuplicates(addItems, new List<Item>());
            }
            else
            {
                for (int i = 0; i < addItems.Count; i++)
                {
                    bool itemIsNew = false;
                    for (int j = 0; j < destinationList.Count; j++)
                    {
                        if (destinationList[j] == addItems[i])
                        {
                            destinationList[j] += addItems[i];
                            itemIsNew = true;
                            break;
                        }
                    }

                    if(!itemIsNew)
                        destinationList.Add(addItems[i].Clone());
                }
            }

            return destinationList;
        }

        /// <summary>
        /// Single-item form of the merge. A null destination becomes a new list that holds the
        /// passed item itself, while an unmatched item added to an existing list is copied with new
        /// Item(_item).
        /// </summary>
        [NotNull]
        public static List<Item> AddItemsToListWithoutDuplicates(Item _item, [CanBeNull]List<Item> _destinationList = null)
        {
            if (_item == null)
                return _destinationList ?? new List<Item>();

            if (_destinationList == null)
                _destinationList = new List<Item> {_item};
            else
            {
                for (int i = 0; i < _destinationList.Count; i++)
                {
                    if (_destinationList[i] == _item)
                    {
                        _destinationList[i] += _item;
                        return _destinationList;
                    }
                }

                _destinationList.Add(new Item(_item));
            }

            return _destinationList;
        }

        /// <summary>
        /// Effect frames are static, so opening one buffers end-of-update events for every
        /// PlayerItems instance until the frame is popped.
        /// </summary>
        static bool delayEffects { get { return tempStack.Count > 0; } }
        static Stack<EffectStack> tempStack = new Stack<EffectStack>();

        /// <summary>
        /// Runs in a fixed order: the static global event, then the instance update event, and both
        /// fire at once. Only the visual end event is buffered into the top frame while any frame
        /// is open.
        /// </summary>
        void OnItemsUpdate(int pId, int pCount, GameObject pObject, Plugins.StatisticTag pStatisticTag, DisplayType _type = DisplayType.Normal, bool _isFirstItem = false)
        {
            OnGlobalItemsUpdate.Execute(pId, pCount, pObject, pStatisticTag);
            if (ItemsUpdatedEvent != null)
                ItemsUpdatedEvent(pId, pCount, pStatisticTag);
            if (!delayEffects)
            {
               
                if (ItemUpdatedEventEnd != null)
                {
                    ItemUpdatedEventEnd(pId, pCount, pObject, _type, _isFirstItem);
                }

            }
            else
                tempStack.Peek().Stack.Add(new OnItemUpdateStack(pId, pCount, pObject, _type, _isFirstItem));
        }



        /// <summary>
        /// Opens a nested frame. Each Begin needs one matching EffectDelayEnd, or effects stay
        /// buffered for all instances.
        /// </summary>
        public void EffectDelayBegin()
        {
            tempStack.Push(new EffectStack());
        }

        /// <summary>
        /// Pops the top frame and returns it. Its entries are not moved into an outer frame, so the
        /// caller has to pass the frame to EffectDelayExecute for them to show.
        /// </summary>
        public EffectStack EffectDelayEnd()
        {
            return tempStack.Pop();
        }

        /// <summary>
        /// Replays the buffered end events in the order they were recorded, and only to this
        /// instance's subscribers.
        /// </summary>
        public void EffectDelayExecute(EffectStack _stack)
        {
            if (ItemUpdatedEventEnd != null)
                foreach (var i in _stack.Stack)
                    ItemUpdatedEventEnd(i.ID, i.Count, i.Object, i.Type, i.IsFirstItem);
        }

        /// <summary>
        /// Grants a purchased bank bundle to the current player by SKU. An unknown SKU logs an
        /// error and changes nothing. On success it adds the amount with Truncate, records the buy,
        /// saves and then notifies OnGlobalPurchased.
        /// </summary>
        public static void purchase(string sku)
        {
            var good = IAP.BankBundles.getBySKU(sku);
            if (good == null)
            {
                Debug.LogError("not found good for " + sku);
                return;
            }

            var x = Player.Current.Items;
            x.AddItem(good.id, good.amount, null, Plugins.StatisticTag.PURCHASE, ProcessMethod.Truncate);//purchahses can be only < storage, so no "out of space"
            IAP.BankBundles.AddBuy(sku);
            Player.Current.Save(false, false);
            OnGlobalPurchased.Execute(good);
        }

        /// <summary>
        /// Linear search by name in the given list, or in the inventory when the list is null. The
        /// first match wins, and a miss logs and returns null.
        /// </summary>
        public Item GetItem(string pName, IList<Item> where = null)
        {
            if (where == null)
                where = items;
            foreach (Item it in where)
                if (it.name == pName)
                    return it;

            Debug.Log("No item " + pName);
            return null;
        }

        protected Item GetItem(int pId, IList<Item> where = null)
        {
            if (where == null)
                where = items;
            foreach (Item it in where)
                if (it.id == pId)
                    return it;

            return null;
        }

        /// <summary>
        /// Returns the existing entry or appends a new zero-count one, so callers never get null.
        /// Unknown ids also get an entry this way, and Deserialize later drops it because its Data
        /// is null.
        /// </summary>
        [NotNull]
        protected Item GetItemForced(int pId)
        {
            var result = items.Find(t=> t.id == pId);
            if (result == null)
            {
                result = new Item(pId, 0);
                items.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Returns copies of the positive-count items in the category, so changing the result
        /// leaves the inventory untouched.
        /// </summary>
        [NotNull]
        public List<Item> GetItemTypesByCategory(ItemCategory category)
        {
            List<Item> result = new List<Item>();
            for (int i = 0; i < items.Count; i++ )
            {
                if ((items[i].Category == category) && ((int)items[i].Count > 0)) result.Add(new Item(items[i]));
            }
            return result;
        }

        public static int ResourceRubyEquivalent(int pId, int pCount)
        {
            return pCount;
        }

        /// <summary>
        /// Adds pCount of an id after a capacity check chosen by pMethod, then marks the id seen
        /// and raises the statistic and update events with the count that was actually added. It
        /// returns false for an unknown id or a rejected add. Gaining experience also triggers a
        /// level check after the events.
        /// </summary>
        public bool AddItem(int pId, int pCount, GameObject obj, Plugins.StatisticTag pStatisticTag, ProcessMethod pMethod = ProcessMethod.Reject, DisplayType _type = DisplayType.Normal)
        {
            Item it = GetItemForced(pId);
            if (it.Data == null)
            {
                Debug.LogError("Item with ID "+pId+" does not exists.");
                return false;
            }

            // Weightless items skip every capacity check.
            if (!it.IsWeightless)
            {
                int newCount = (StorageItemsCount()) + pCount;
                // The limit is the item's own maxCapacity compared with total used space, and 0
                // means no limit. Example: maxCapacity 100, used 90, adding 15 gives 105, which is
                // over the limit.
                if (it.maxCapacity != 0 && newCount > it.maxCapacity)
                {
                    switch (pMethod)
                    {
                        // In the example, Truncate adds 10 and the events report 10. If nothing
                        // fits it returns false and no events fire.
                        case ProcessMethod.Truncate:
                            pCount = it.maxCapacity - StorageItemsCount();
                            if (pCount > 0)
                                it += pCount;
                            else
                                return false;
                            break;

                        case ProcessMethod.NoCheck:
                            it += pCount;
                            break;

                        // Reject, and any other method, opens the storage-extension UI and adds
                        // nothing.
                        default:
                            UIExtendStorageInterface.Show();
                            return false;
                    }
                }
                else
                    it += pCount;
            }
            else
                it += pCount;

            // Needs Deserialize to have allocated shownItems and needs pId within maxID.
            var isFirstItem = !shownItems[pId];
            shownItems[pId] = true;

            OnPlayerItemsUpdateStatistic.Execute(pId, pCount, pStatisticTag);

            OnItemsUpdate(pId, pCount, obj, pStatisticTag, _type, isFirstItem);
            

            // PlayerExperience.check runs after the count and the events, so it sees the new
            // experience total.
            if (pId == ItemDatabase.instance.expId)
            {
                PlayerExperience.check();
            }
            return true;
        }

        public bool AddItem(Item item, GameObject obj, Plugins.StatisticTag pStatisticTag, ProcessMethod pMethod = ProcessMethod.Reject, DisplayType _type = DisplayType.Normal)
        {
            return AddItem(item.id, item.Count, obj, pStatisticTag, pMethod, _type);
        }

        /// <summary>
        /// Null or empty input counts as success. Null or non-positive entries are skipped both in
        /// the check and when adding.
        /// </summary>
        public bool AddItems(IList<Item> items, GameObject obj, Plugins.StatisticTag pStatisticTag, ProcessMethod pMethod = ProcessMethod.Reject, DisplayType _type = DisplayType.Normal)
        {
            if (items == null || items.Count == 0)
                return true;

            // The pre-check runs over the whole list, so under Reject either nothing is added or
            // every entry passes. The result of each AddItem is not checked afterwards.
            if (!CanAddItems(items, pMethod))
            {
                UIExtendStorageInterface.Show();
                return false;
            }

            foreach (var i in items)
            {
                if (i == null || (int) i.Count <= 0)
                    continue;

                AddItem(i.id, i.Count, obj, pStatisticTag, pMethod, _type);
            }

            return true;
        }

        public static bool AddItems(Item item) { return Player.Current.Items.AddItem(item, null, Plugins.StatisticTag.NONE); }

        /// <summary>
        /// Succeeds only when the item is present and the count would not go below zero. The events
        /// then report the change as -rate.
        /// </summary>
        public bool RemoveItem(int pId, int rate, GameObject obj, Plugins.StatisticTag pStatisticTag)
        {
            Item it = GetItem(pId, null);
            if (it != null && (it.Count - rate >= 0))
            {
                it -= rate;

                OnPlayerItemsUpdateStatistic.Execute(pId, -rate, pStatisticTag);

                OnItemsUpdate(pId, -rate, obj, pStatisticTag);
                return true;
            }
            return false;
        }

        public bool RemoveItem(ItemData _item, int rate, GameObject obj, Plugins.StatisticTag pStatisticTag)
        {
            return RemoveItem(_item.id, rate, obj, pStatisticTag);
        }

        public bool RemoveItem(Item _item, int rate, GameObject obj, Plugins.StatisticTag pStatisticTag)
        {
            return RemoveItem(_item.id, rate, obj, pStatisticTag);
        }

        public bool RemoveItem(Item _item, GameObject obj, Plugins.StatisticTag pStatisticTag)
        {
            return RemoveItem(_item.id, _item.Count, obj, pStatisticTag);
        }

        /// <summary>
        /// A first pass checks every entry before a second pass removes any, so a shortfall leaves
        /// the inventory unchanged.
        /// </summary>
        public bool RemoveItems(IList<Item> items, GameObject obj, Plugins.StatisticTag pStatisticTag)
        {
            foreach (var res in items)
                if (ItemCount(res.id) < res.Count)
                    return false;
            foreach (var res in items)
                RemoveItem(res.id, res.Count, obj, pStatisticTag);
            return true;
        }

        public int ItemCount(int pId)
        {
            Item it = GetItem(pId, null);
            if (it != null)
                return it.Count;
            else
                return 0;
        }

        public int ItemCount(int pId, IList<Item> items)
        {
            Item it = GetItem(pId, items);
            if (it != null)
                return it.Count;
            else
                return 0;
        }

        public int itemCount(string pName)
        {
            Item it = GetItem(pName, null);
            if (it != null)
                return it.Count;
            else
                return 0;
        }

        /// <summary>
        /// Sums the counts of non-weightless items only, so currencies or other weightless items do
        /// not use storage space.
        /// </summary>
        public int totalCount()
        {
            int result = 0;
            foreach (Item it in items)
            {
                if (!it.IsWeightless)   result += it.Count;
            }
            return result;
        }

        /// <summary>
        /// Does nothing for an id that is not in the list. Listeners get the new total in the count
        /// argument, where AddItem and RemoveItem pass a change, and no statistic event is raised.
        /// </summary>
        public void SetItemCount(int pId, int ncount, Plugins.StatisticTag pStatisticTag)
        {
            Item it = GetItem(pId, null);
            if (it != null)
            {
                it.Count = ncount;
                OnItemsUpdate(pId, ncount, null, pStatisticTag);
            }
        }

        /// <summary>
        /// Checks whether the list can be paid count times over. For example, 3 wood per unit with
        /// count 4 needs 12 wood. A null list passes.
        /// </summary>
        public bool CanRemoveItems(IList<Item> items, int count = 1)
        {
            if (items != null)
            for (int i = 0; i < items.Count; i++)
            {
                if (ItemCount(items[i].id) < items[i].Count * count) return false;
            }
            return true;
        }

        public bool CanRemoveItem(Item _item)
        {
            return _item != null && CanRemoveItem(_item.id, _item.Count);
        }

        public bool CanRemoveItem(int _id, int _count)
        {
            return ItemCount(_id) >= _count;
        }

        /// <summary>
        /// Returns the shortfall per item, or null when nothing is missing. Holding 3 of an id that
        /// costs 5 yields that id with a count of 2.
        /// </summary>
        [CanBeNull]
        public Item[] NotEnought(IList<Item> items)
        {
            List<Item> cost = new List<Item>();

            foreach (var res in items)
            {
                var cnt = ItemCount(res.id) - res.Count;
                if (cnt < 0)
                    cost.Add(new Item(res.id, -cnt));
            }

            return cost.Count == 0 ? null : cost.ToArray();
        }

        /// <summary>
        /// Missing amount clamped at zero. Needing 10 while holding 4 returns 6, and holding 12
        /// returns 0.
        /// </summary>
        public int NotEnought(int pId, int totalCount)
        {
            int result = totalCount - ItemCount(pId);
            return (result > 0) ? result : 0;
        }

        [Obsolete("Use CanAddItem (From capitall letter)")]
        public bool canAddItem(int pId, int pCount, ProcessMethod pMethod = ProcessMethod.Reject)
        {
            return CanAddItem(pId, pCount, pMethod);
        }

        /// <summary>
        /// Truncate and NoCheck always report true. Only Reject checks space, and an unknown method
        /// logs and returns false.
        /// </summary>
        public bool CanAddItem(int pId, int pCount, ProcessMethod pMethod = ProcessMethod.Reject)
        {
            switch (pMethod)
            {
                    case ProcessMethod.Truncate:
                    case ProcessMethod.NoCheck:
                    return true;


                case ProcessMethod.Reject:
                    // Uses GetItemForced, so this check can add a zero-count entry for the id.
                    Item it = GetItemForced(pId);
                    if (it.Data == null || it.IsWeightless) 
                        return true;

                    if (it.maxCapacity == 0)
                        return true;

                    return StorageItemsCount() + pCount <= it.maxCapacity;

                default:
                    Debug.LogError("Unknown method: " + pMethod);
                    break;
            }


            return false;
        }

        public bool CanAddItems(IList<Item> _items, ProcessMethod pMethod = ProcessMethod.Reject)
        {
            if (_items == null)
                return false;
            foreach (var i in _items)
            {
                if (i == null || (int) i.Count <= 0)
                    continue;
                if (!CanAddItem(i.id, i.Count, pMethod))
                    return false;
            }

            return true;
        }

        public override void BeforeDeserialize()
        {
            items.Clear();
        }

        /// <summary>
        /// Rebuilds the inventory from save data and reallocates the seen flags at maxID + 1.
        /// </summary>
        public override void Deserialize(JsonObject _data)
        {
            items.Clear();
            shownItems = new bool[ItemDatabase.instance.maxID+1];

            // Saved entries whose id no longer resolves to item data are dropped. A save without
            // the "i" key starts from clones of the configured defaults.
            JsonArray aItems = JSONHelper.Get<JsonArray>(_data, "i", null);
            if (aItems != null)
            {
                foreach (JsonObject o in aItems)
                {
                    Item it = new Item(o);
                    if (it.Data != null)
                        items.Add(it);
                }
            }
            else
            foreach (Item it in itemsDefault)
            {
                items.Add(it.Clone());
            }

            // A missing or empty "s" list marks experience, both main currencies and every loaded
            // item as seen, so the first gains after load do not count as first items. Saved ids
            // outside the array are ignored.
            aItems = JSONHelper.Get<JsonArray>(_data, "s", null);
            if (aItems == null || aItems.Count == 0)
            {
                shownItems[ItemDatabase.instance.expId] = true;
                shownItems[ItemDatabase.instance.bankCurrencyId] = true;
                shownItems[ItemDatabase.instance.basicCurrencyId] = true;
                foreach (var i in items)
                    shownItems[i.id] = true;
            }
            else
            for (int i = 0; i < aItems.Count; i++)
            {
                int itemId = aItems[i].Cast(0);
                if (shownItems.IsInRange(itemId))
                    shownItems[itemId] = true;
            }

            // A missing "lv" key loads as level 0, which is the base Size.
            storageLevel = JSONHelper.Get<int>(_data, "lv", 0);
        }

        /// <summary>
        /// Writes only non-null items with a nonzero count under "i", the ids of seen items under
        /// "s" and the storage level under "lv".
        /// </summary>
        public override JsonObject Serialize()
        {
            JsonObject _data = new JsonObject();
            JsonArray aItems = new JsonArray();
            foreach (Item it in items)
            {
                if ((it != null) && (it.Count != 0)) aItems.Add(it.Serialize());
            }
           _data["i"] = aItems;

            // The capacity is only an initial size. Ids are written from highest to lowest, and
            // reading them back gives the same flags whatever the order.
            aItems = new JsonArray(shownItems.Length);
            for (int i = shownItems.Length - 1; i >= 0; i--)
                if (shownItems[i])
                    aItems.Add(i);
            _data["s"] = aItems;
            _data.Add("lv", storageLevel);

            return _data;
        }
    }

    static class _playerItemsHelper
    {
        /// <summary>
        /// Returns a localized "made_by" hint naming the entity that produces the item when the
        /// database has one, and otherwise the item's description for the place it is used. A null
        /// item returns null.
        /// </summary>
        public static string GetHint(this ItemData _item)
        {
            if (_item == null)
                return null;
            var _producer = EntityDatabase.instance.GetProducer(_item.id);
            return _producer != null ? Language.Get("made_by", _producer.name.CapitalLocalize()) : _item.GetDecription(ItemDescription.Type.EntityUsePlace); 
        }
    }
}
