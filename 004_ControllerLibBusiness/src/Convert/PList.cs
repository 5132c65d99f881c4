/*
 * A List that raises events when items are added or removed. OnInsert and OnDelete carry the item
 * and an index; OnDeleteALL follows RemoveAll and OnClearALL follows Clear. These methods hide the
 * List members with new rather than overriding them. Calls made through a List<T>, IList<T> or
 * ICollection<T> reference therefore reach the base list and raise nothing. Every event is raised
 * after the list has already changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerLib.Business.Convert
{
    public class PList<T> : List<T> where T : new()
    {
        // 数据删除事件  
        public event EventHandler<NListEventArgs<T>> OnDelete = null;

        /// <summary>
        /// 数据全部删除事件.
        /// </summary>
        public event EventHandler OnDeleteALL = null;
        /// <summary>
        /// 数据删除清空事件.
        /// </summary>
        public event EventHandler OnClearALL = null;

        /// <summary>
        /// 数据新增事件.
        /// </summary>
        public event EventHandler<NListEventArgs<T>> OnInsert = null;

        public new void Add(T item)
        {
            base.Add(item);

            // 引发OnInsert事件.
            if (this.OnInsert != null)
            {
                // The index reported is the item's position, Count - 1 after the add, as Insert
                // reports the position itself.
                this.OnInsert(this, new NListEventArgs<T>(item, this.Count - 1));
            }
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);

            // 引发OnInsert事件.
            if (this.OnInsert != null)
            {
                this.OnInsert(this, new NListEventArgs<T>(item, index));
            }
        }

        //重写2个移除方法
        public new void Remove(T item)
        {
            // The position is looked up before removal because it is gone afterwards. An item not
            // in the list gives -1, and OnDelete is still raised.
            int index = base.IndexOf(item);

            base.Remove(item);

            // 引发OnDelete事件  
            if (this.OnDelete != null)
            {
                this.OnDelete(this, new NListEventArgs<T>(item, index));
            }
        }

        public new void RemoveAt(int index)
        {
            // The item is read first so the event can carry it. An out-of-range index throws here,
            // before anything changes.
            T item = this[index];

            base.RemoveAt(index);

            // 引发OnDelete事件
            if (this.OnDelete != null)
            {
                this.OnDelete(this, new NListEventArgs<T>(item, index));
            }
        }

        //根据条件查到，删除结果集
        public new int RemoveAll(Predicate<T> match)
        {
            int result = base.RemoveAll(match);

            // OnDeleteALL is raised once however many items matched, even none, and no per-item
            // OnDelete is raised.
            if (this.OnDeleteALL != null)
            {
                this.OnDeleteALL(this, new EventArgs());
            }

            return result;
        }

        //重写清楚方法
        public new void Clear()
        {
            base.Clear();

            if (this.OnClearALL != null)
            {
                this.OnClearALL(this, new EventArgs());
            }
        }

        //重写 移除一个范围的数据
        public new void RemoveRange(int index, int count)
        {
            for (int i = index; i < index + count; i++)
            {
                // This always removes at the same index because later items shift down. For
                // example, index 2 and count 3 remove the original items 2, 3 and 4, and each
                // OnDelete reports 2.
                this.RemoveAt(index);
            }
        }

        //重写 添加一个范围的数据
        public new void AddRange(IEnumerable<T> collection)
        {
            var i = this.Count;

            base.AddRange(collection);

            // The collection is enumerated a second time for the events, so it must yield the same
            // items on each pass. For example, with 3 items before and 2 added, the reported
            // indexes are 3 and 4.
            foreach (var item in collection)
            {
                // 引发OnInsert事件.
                if (this.OnInsert != null)
                {
                    this.OnInsert(this, new NListEventArgs<T>(item, i));
                }
                i++;
            }
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            base.InsertRange(index, collection);

            foreach (var item in collection)
            {
                // 引发OnInsert事件.
                if (this.OnInsert != null)
                {
                    // Each event reports the item's own position, counting up from the insertion
                    // index.
                    this.OnInsert(this, new NListEventArgs<T>(item, index));
                }

                index++;
            }
        }

    }

     
    public class NListEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of NListEventArgs class.
        /// </summary> <param name="item">被操作的对象</param>
        /// <param name="index">当前对象的索引</param>
        public NListEventArgs(T item, int index)
        {
            // 记录索引
            this.Index = index;
            // 记录操作对象
            this.Item = item;
        }

        public T Item { get; set; }

        public int Index { get; set; }
    }
}
