/*
 * Provides an intrusive doubly linked list whose elements carry their own next and prev links, so
 * an element can sit in only one list at a time. Each List keeps a single built-in cursor (walk,
 * enumFirst, cancelEnum). ResetEnumeration, NextEnumeration, FindElement, Swap and Remove all move
 * this cursor. A lastSearch shortcut speeds up repeated name lookups. Stack, Queue and Heap build
 * on the list by choosing the end they insert and remove at, and Heap also keeps a pool of wrapped
 * objects. EventList keeps callbacks sorted by due time and fires them from ProcessEventList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class List : System.Object
{
    public class Element
    {
        public Element next;
        public Element prev;

        public Element() { }
        /// <summary>
        /// InsertHead and InsertTail call Clear, so links left from an earlier list do not carry
        /// over.
        /// </summary>
        public virtual void Clear() { next = null; prev = null; }
    };

    public class KeyElement : Element
    {
        string name;
        object data;

        public KeyElement(string name)
        {
            this.name = name;
        }
        public KeyElement(string name, object data)
        {
            this.name = name;
            this.data = data;
        }

        public virtual string Name { get { return name; } set { name = value; } }
        public virtual object Data { get { return data; } set { data = value; } }
    };

    private int count;
    public int Count { get { return count; } }
    /// <summary>
    /// enumFirst makes the next NextEnumeration yield walk itself instead of advancing. Remove sets
    /// it after dropping the head.
    /// </summary>
    private bool enumFirst = false;
    private bool cancelEnum;

    private Element walk;
    Element head;
    Element tail;
    /// <summary>
    /// The last FindElement hit. It is cleared by Remove and when a lookup asks for a different
    /// name.
    /// </summary>
    KeyElement lastSearch;

    public List() { }


    public void InsertTail(Element elem)
    {
        // An empty list goes through InsertHead, which does the counting, so count rises once
        // either way.
        if (head == null)
        {
            InsertHead(elem);
            return;
        }

        count++;
        elem.Clear();
        tail.next = elem;
        elem.prev = tail;
        tail = elem;
    }

    public void InsertHead(Element elem)
    {
        elem.Clear();
        count++;
        if (head == null)
        {
            head = elem;
            tail = elem;
            return;
        }
        else {
            elem.next = head;
            head.prev = elem;
            head = elem;
        }
    }

    public void InsertAfter(Element elem, Element newElem)
    {
        // On an empty list the reference element is ignored and newElem becomes the only element.
        if (head == null)
        {
            InsertHead(newElem);
            return;
        }

        count++;
        newElem.next = elem.next;
        newElem.prev = elem;
        elem.next = newElem;
        // A null next means newElem is now last, so tail moves to it.
        if (newElem.next != null)
        {
            newElem.next.prev = newElem;
        }
        else
        {
            tail = newElem;
        }



    }

    public void InsertBefore(Element elem, Element newElem)
    {
        // As in InsertAfter, an empty list ignores elem.
        if (head == null)
        {
            InsertHead(newElem);
            return;
        }

        count++;
        Utils.Assert(elem != null, "InsertBefore: Reference element is null");
        Utils.Assert(newElem != null, "InsertBefore: new element is null");
        newElem.next = elem;
        newElem.prev = elem.prev;
        elem.prev = newElem;
        // A null prev means elem was the head, so newElem takes its place.
        if (newElem.prev != null)
        {
            newElem.prev.next = newElem;
        }
        else
        {
            head = newElem;
        }
    }

    bool ValidateList()
    {
        return true;
    }

    public void Swap(Element item1, Element item2)
    {
        if (item1 == item2) return;
        Utils.Assert(ValidateList(), "The list was invalid before attempting to swap.");
        Utils.Assert(item1 != null, "List:Swap - Item 1 to swap is null.");
        Utils.Assert(item2 != null, "List:Swap - Item 2 to swap is null.");

        // All four neighbours are saved before any link changes, because the updates below
        // overwrite them.
        Element item1prev = item1.prev; Element item1next = item1.next;
        Element item2prev = item2.prev; Element item2next = item2.next;

        // A neighbour that is the other item is skipped here. For adjacent items, those links are
        // set in the two lines below.
        if (item1next != null && item1next != item2) item1next.prev = item2;
        if (item1prev != null && item1prev != item2) item1prev.next = item2;

        if (item2next != null && item2next != item1) item2next.prev = item1;
        if (item2prev != null && item2prev != item1) item2prev.next = item1;

        // For adjacent items, a pointer that would point at the item itself goes to the other item
        // instead. With A followed by B, A ends with prev B and B's old next, and B ends with next
        // A and A's old prev.
        item1.next = (item2next == item1) ? item2 : item2next; item1.prev = (item2prev == item1) ? item2 : item2prev;
        item2.next = (item1next == item2) ? item1 : item1next; item2.prev = (item1prev == item2) ? item1 : item1prev;

        // Head and tail follow the items: if item1 was the head, item2 is now the head, and the
        // same holds for the tail.
        if (item1 == head) head = item2;
        else if (item2 == head) head = item1;
        if (item1 == tail) tail = item2;
        else if (item2 == tail) tail = item1;

        Utils.Assert(ValidateList(), "The list was invalid after swapping.");

        // Any running enumeration ends here, since NextEnumeration returns false once walk is
        // null.
        walk = null;
    }



    /// <summary>
    /// Moves one item by repeated swaps with a neighbour until neither side is out of order. A
    /// forward swap is tried first, and the backward check is skipped in the same pass.
    /// </summary>
    void MoveItem(Element item, CompareCallback cmp)
    {
        bool swapped = false;
        do
        {
            swapped = false;
            if (item.next != null && cmp(item, item.next) > 0)
            {
                Swap(item, item.next);
                swapped = true;
            }
            if (item.prev != null && !swapped && cmp(item, item.prev) < 0)
            {
                Swap(item, item.prev);
                swapped = true;
            }
        }
        while (swapped);
    }

    // Insertion sort, for now.
    public void Sort(CompareCallback cmp)
    {
        Utils.Assert(ValidateList(), "The list was invalid before starting the sort routine.");

        Element item = head;
        
        Element nextItem;
        while (item != null && item != tail)
        {
            // nextItem is taken before MoveItem shifts item, so each original element is started
            // from once, and the tail moves only through its neighbours' swaps. With cmp as a-b,
            // 3,1,2 becomes 1,3,2 and then 1,2,3 while 3 is handled.
            nextItem = item.next;
            MoveItem(item, cmp);

            item = nextItem;
        }
    }


    public void Remove(Element elem)
    {
        // elem must already be in this list. Nothing checks membership, and count drops
        // regardless. The head and tail branches leave the removed element's own links as they
        // were.
        count--;
        lastSearch = null;
        if (elem == head)
        {
            head = head.next;
            if (head == null)
            {
                tail = null;
            }
            else
            {
                // The cursor is parked on the new head with enumFirst set. An enumeration that
                // removed its current head therefore goes on with the next element.
                head.prev = null;
                walk = head;
                enumFirst = true;
            }
        }
        else if (elem == tail)
        {
            tail = tail.prev;
            tail.next = null;
            // Removing the tail ends any enumeration, since nothing follows it.
            walk = null;
        }
        else
        {
            // walk moves to the previous element, so the next NextEnumeration lands on the element
            // after the removed one.
            walk = elem.prev;
            elem.prev.next = elem.next;
            elem.next.prev = elem.prev;
            elem.Clear();
        }
    }
    // Reset the enumeration
    public bool ResetEnumeration()
    {
        walk = head;
        enumFirst = true;
        cancelEnum = false;

        // Returns false on an empty list.
        return walk != null;
    }

    public bool NextEnumeration()
    {
        {
            // cancelEnum stays set until the next ResetEnumeration.
            if (cancelEnum)
                return false;
            // The first call after a reset or a head removal returns the current walk without
            // advancing.
            if (walk != null && !enumFirst)
            {
                walk = walk.next;
            }
            enumFirst = false;
            return walk != null;
        }
    }

    // Enumerate with a callback
    public delegate void EnumCallback(Element elem);
    public void EnumerateWithCallback(EnumCallback callback)
    {
        if (!ResetEnumeration())
        {
            return;
        }
        // The callback shares the list's one cursor, so calling FindElement, SetData, GetData or
        // Swap inside it changes where this loop continues.
        while (NextEnumeration())
        {
            callback(GetCurrentEnumeration());
        }
    }
    // Cancel an enumeration
    public void CancelEnumeration()
    {
        cancelEnum = true;
    }

    // Get an array of all Elements
    public Element[] GetElementArray()
    {
        // The array is sized by count, so it needs count to match the linked elements.
        Element[] result = new Element[count];

        Element cur = head;
        int idx = 0;

        while (cur != null)
        {
            result[idx++] = cur;
            cur = cur.next;
        }

        return result;
    }

    public KeyElement[] GetKeyElementArray()
    {
        // Two passes: the first counts KeyElements so the array has no empty slots for plain
        // Elements.
        int actualCount = 0;

        Element cur = head;

        while (cur != null)
        {
            KeyElement e = cur as KeyElement;
            if (e != null)
            {
                actualCount++;
            }
            cur = cur.next;
        }


        KeyElement[] result = new KeyElement[actualCount];

        cur = head;
        int idx = 0;

        while (cur != null)
        {
            KeyElement e = cur as KeyElement;
            if (e != null)
            {
                result[idx++] = e;
            }

            cur = cur.next;
        }

        return result;

    }

    // Locate an Element by name
    public KeyElement FindElement(string name)
    {
        // A repeat lookup of the same name skips the scan.
        if (lastSearch != null)
        {
            if (lastSearch.Name == name)
            {
                return lastSearch;
            }

            lastSearch = null;
        }

        // The scan resets and moves the shared cursor, so calling this during another enumeration
        // restarts that enumeration.
        if (!ResetEnumeration())
        {
            return null;
        }

        while (NextEnumeration())
        {
            KeyElement ce = walk as KeyElement;
            if (ce == null)
            {
                continue;
            }

            // The first element with the name wins, and later duplicates are never returned.
            if (ce.Name == name)
            {
                lastSearch = ce;
                return ce;
            }
        }

        return null;
    }

    // Manipulate Elements, by name
    public void SetData(string name, object data, bool insertAtEnd = true)
    {
        KeyElement ce = FindElement(name);

        // An unknown name adds a new KeyElement at the tail, or at the head if insertAtEnd is
        // false. A known name only has its data replaced.
        if (ce == null)
        {
            if(insertAtEnd)
            {
                InsertTail(new KeyElement(name, data));
            } else {
                InsertHead(new KeyElement(name, data));
            }
        }
        else
        {
            ce.Data = data;
        }
    }

    public bool GetData(string name, out object data)
    {
        KeyElement ce = FindElement(name);
        if (ce == null)
        {
            data = null;
            return false;
        }
        data = ce.Data;
        return true;
    }

    // Return the current 
    public Element GetCurrentEnumeration()
    {
        return walk;
    }
    public Element GetHead()
    {
        return head;
    }

    public Element GetTail()
    {
        return tail;
    }

};

public class Stack : List
{
    public Stack() { }
    public void Push(List.Element elem) { InsertTail(elem); }
    /// <summary>
    /// Takes and unlinks the tail, which is the element pushed last. The stack must not be empty.
    /// </summary>
    public List.Element Pop() { List.Element elem; elem = GetTail(); Remove(elem); return elem; }
    public bool IsEmpty { get { return GetTail() == null; } }
};

public class Queue : List
{
    public Queue() { }
    public void Add(Element elem) { InsertTail(elem); }
    /// <summary>
    /// Takes and unlinks the head, which is the oldest added element. The queue must not be empty.
    /// </summary>
    public Element GetNext() { Element elem; elem = GetHead(); Remove(elem); return elem; }
    public bool IsEmpty { get { return GetHead() == null; } }
};

public class Heap : Stack
{
    public class HeapElement : Element
    {
        public object data;
        public HeapElement() { }
    }

    /// <summary>
    /// The Heap's own stack holds free elements wrapped in HeapElement. Elements handed out by
    /// Alloc move to emptyElements, which UsedList exposes.
    /// </summary>
    Stack emptyElements;

    public Heap()
    {
        emptyElements = new Stack();
    }

    public virtual object CreateItem()
    {
        // The base returns null; subclasses override this to build pool items.
        return null;
    }

    bool trackUsedItems = true;

    public bool TrackUsedItems { get { return trackUsedItems; } set { trackUsedItems = value; } }

    public Stack UsedList { get { return emptyElements; } }

    public bool InitializeHeap(int preCreateSize)
    {
        for (int i = 0; i < preCreateSize; i++)
        {
            HeapElement elem = new HeapElement();
            elem.data = CreateItem();
            // Pre-created items go straight onto the free stack.
            Push(elem);

        }

        return true;
    }

    protected virtual object Alloc()
    {
        if (IsEmpty)
        {
            // With nothing free, a new item is made and is neither wrapped nor tracked.
            return CreateItem();
        }
        HeapElement elem = Pop() as HeapElement;

        // The wrapper moves to the used stack so that Free can find it again.
        emptyElements.Push(elem);

        return elem.data;
    }

    public void Free(object data)
    {
        if (trackUsedItems)
        {

            // Matches by reference to the data object, and the found wrapper goes back to the free
            // stack.
            emptyElements.ResetEnumeration();
            while (emptyElements.NextEnumeration())
            {
                HeapElement jollyElem = emptyElements.GetCurrentEnumeration() as HeapElement;
                if (jollyElem.data == data)
                {
                    emptyElements.Remove(jollyElem);
                    Push(jollyElem);
                    return;
                }
            }
            Utils.LogError("Unable to locate object in the used heap.");
        }

        // Reached when tracking is off or the object was not found. A wrapper is taken from the
        // used stack if it has any, or made new, and the data is pushed as free.
        HeapElement hElem;
        if (!emptyElements.IsEmpty)
        {
            hElem = emptyElements.Pop() as HeapElement;
        }
        else
        {
            hElem = new HeapElement();
        }
        hElem.data = data;
        Push(hElem);
    }
};

public class EventList
{
    private class eventItem : List.Element
    {
        public float time;
        public object data;
        public EventCallback callback;
        public System.Action actionCallback;
    }

    List eventList;

    Timers.Elapsed elapsedTimer;
    /// <summary>
    /// Used only in ProcessEventList. An offset of 0.5 at time 10 fires events due up to 10.5.
    /// </summary>
    private float timerOffset;

    /// <summary>
    /// This constructor makes and starts its own timer. The other takes a given timer and does not
    /// start it.
    /// </summary>
    public EventList()
	{
		eventList = new List();
        elapsedTimer = new Timers.Elapsed ();
        elapsedTimer.StartTimer();
    }

    public EventList(Timers.Elapsed timer)
    {
        eventList = new List();
        elapsedTimer = timer;
    }

    public void SetTimerOffset(float offset)
    {
        timerOffset = offset;
    }

    public enum PurgeType
    {
        Before,
        After,
    }

    public void Purge(float time, PurgeType pt)
    {
        eventList.ResetEnumeration();
        while (eventList.NextEnumeration())
        {
            eventItem item = eventList.GetCurrentEnumeration() as eventItem;
            if (item == null)
                continue;

            // Assumes sorted order: PurgeType.Before drops events from the head until one is at or
            // after the given time. PurgeType.After passes over the events at or before it and drops
            // every later one.
            if ((pt == PurgeType.After && item.time > time) || (pt == PurgeType.Before && item.time < time))
            {
                eventList.Remove(item);
                // The scan restarts from the head after every removal.
                eventList.ResetEnumeration();
            }
            else if (pt == PurgeType.Before) {
                break;
            }
        }
    }

    public bool IsEmpty
    {
        get { return eventList.Count == 0; }
    }

    public Timers.Elapsed EventTimer { get { return elapsedTimer; } }

    public void AddTimedEvent(float timeFromNow, EventCallback callback, object data)
    {
        eventItem item = new eventItem();
        // The due time is absolute on the event timer: added at 4 with timeFromNow 2, the event is
        // due at 6.
        item.time = elapsedTimer.ElapsedTime + timeFromNow;
        item.callback = callback;
        item.data = data;

        eventList.ResetEnumeration();
        while (eventList.NextEnumeration())
        {
            eventItem nextItem = eventList.GetCurrentEnumeration() as eventItem;
            if (nextItem == null)
              continue;
            // The item goes before the first strictly later event, so events with equal times fire
            // in the order they were added.
            if (nextItem.time > item.time)
            {
                eventList.InsertBefore(nextItem, item);
                return;
            }
        }
        eventList.InsertTail(item);
    }

    public void AddTimedEvent(float timeFromNow, System.Action callback)
    {
        eventItem item = new eventItem();
        item.time = elapsedTimer.ElapsedTime + timeFromNow;
        item.actionCallback = callback;

        eventList.ResetEnumeration();
        while (eventList.NextEnumeration())
        {
            eventItem nextItem = eventList.GetCurrentEnumeration() as eventItem;
            if (nextItem == null)
              continue;
            if (nextItem.time > item.time)
            {
                eventList.InsertBefore(nextItem, item);
                return;
            }
        }
        eventList.InsertTail(item);

    }


    public void ProcessEventList()
    {
        while (true)
        {
            eventItem next = eventList.GetHead() as eventItem;
            // Only the head is checked on each pass, which relies on the list being sorted by
            // time. The loop stops at the first event not yet due.
            if (next != null && next.time <= elapsedTimer.ElapsedTime + timerOffset)
            {
                // The event is unlinked before its callbacks run. Exceptions from the callbacks
                // are swallowed, so later due events still fire.
                eventList.Remove(next);
                try {
                    if (next.callback != null)
                    {
                        next.callback(next.data);
                    }
                    // If both callbacks are set, both run.
                    if (next.actionCallback != null)
                    {
                        next.actionCallback ();
                    }
                } catch {}
                continue;
            }

            break;
        }

    }

}
