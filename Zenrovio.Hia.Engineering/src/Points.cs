using System;
using System.Collections;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// A group of coordinate points that make up a curve.  Parent class to both the Curve and Response classes.
    /// 
    /// Engineering SDK
    /// </summary>
    public class Points : System.Collections.IDictionary
    {
        //****************************************************************************
        //* Constructors
        //****************************************************************************
        public Points()
        {
            // Keys are boxed floats equal to each point's x; Add keeps them matched.
            InnerHashtable = new Hashtable();
        }

        //****************************************************************************
        //* Private Methods
        //****************************************************************************
        private void NotifyCollectionChanged(object key, ChangeType ChangeType)
        {
            // The event is read only once per check, so a handler removed on another thread
            // between the check and the call may still run. Nothing here is thread-safe.
            if (OnCollectionChanged != null)
            {
                OnCollectionChanged(this, key, ChangeType);
            }
        }



        //****************************************************************************
        //ICollection Interface
        //****************************************************************************
        public bool IsSynchronized
        {
            get { return InnerHashtable.IsSynchronized; }
        }

        public int Count
        {
            get { return InnerHashtable.Count; }
        }

        /// <summary>
        /// Copies the values of the curve into an array.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            // Copies in hashtable order, not by x; callers that need order must sort, as
            // CurveEnumerator does.
            InnerHashtable.Values.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return InnerHashtable.SyncRoot; }
        }

        //****************************************************************************
        //IEnumerable Interface
        //****************************************************************************
        public System.Collections.IEnumerator GetEnumerator()
        {
            return InnerGetDictionaryEnumerator();
        }

        //****************************************************************************
        //Protected Methods
        //****************************************************************************
        protected virtual IDictionaryEnumerator InnerGetDictionaryEnumerator()
        {
            // The base class enumerates unsorted; Curve overrides this to sort.
            return new CurveEnumerator(this, false);

        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return InnerGetDictionaryEnumerator();
        }

        //****************************************************************************
        //Protected Fields
        //****************************************************************************
        protected Hashtable InnerHashtable;

        //****************************************************************************
        //IDictionary Interface
        //****************************************************************************
        /// <summary>
        /// Gets and sets the point at a certain value of x.
        /// If you change the point, then you should really use curve.Add(Point) to
        /// be safe.
        /// </summary>
        public virtual object this[object key]
        {
            get
            {
                // Keys must be boxed floats exactly; an int or double key throws, and a null key
                // throws NullReferenceException.
                if (key.GetType() != Type.GetType("System.Single"))
                {
                    throw new Exception("Points.Errors.Argument.KeyMustBefloat");
                }
                return this[(float) key];
            }
            set
            {
                if (key.GetType() != Type.GetType("System.Single"))
                {
                    throw new Exception("Points.Errors.Argument.KeyMustBefloat");
                }
                // Goes through the float indexer, so the same rules apply.
                this[(float) key] = (Point) value;
            }
        }

        public virtual Point this[float x]
        {
            get
            {
                if (InnerHashtable[x] == null)
                {
                    return null;
                }
                else
                {
                    return (Point) InnerHashtable[x];
                }
            }
            // The setter writes straight to the table. It raises no change event, so enumerators
            // still run, and it does not check that the key matches the point's x or that the
            // value is not null.
            set { InnerHashtable[x] = value; }
        }


        /// <summary>
        /// Returns all of the values of X in the collection.
        /// </summary>
        public virtual System.Collections.ICollection Keys
        {
            get { return InnerHashtable.Keys; }
        }

        /// <summary>
        /// Returns an enumerable set of the points.
        /// </summary>
        public virtual System.Collections.ICollection Values
        {
            get { return InnerHashtable.Values; }
        }

        /// <summary>
        /// Returns whether the collection is readonly.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return InnerHashtable.IsReadOnly; }
        }

        /// <summary>
        /// Returns whether the collection is fixed size.  Use to determine whether an array
        /// can dynamically resize itself when more space is needed.
        /// </summary>
        public virtual bool IsFixedSize
        {
            get { return InnerHashtable.IsFixedSize; }
        }

        /// <summary>
        /// Removes a point with a specified key.
        /// </summary>
        public virtual void Remove(Object key)
        {
            if (key.GetType() != Type.GetType("System.Single"))
            {
                throw new Exception("Points.Errors.Argument.KeyMustBefloat");
            }
            // Raises Removed even when the key was not present.
            InnerHashtable.Remove(key);
            NotifyCollectionChanged(((float) key), ChangeType.Removed);
        }

        /// <summary>
        /// Removes a specified point from the collection.
        /// </summary>
        public virtual void Remove(Point point)
        {
            if (point == null)
            {
                throw new Exception("Points.Errors.ArgumentNull.Point");
            }
            Remove((object) point.x);
        }

        /// <summary>
        /// Removes a point at a given X value.
        /// </summary>
        public virtual void Remove(float x)
        {
            Remove((object) x);
        }

        public virtual void Clear()
        {
            InnerHashtable.Clear();
            // The null key means the whole collection was cleared.
            NotifyCollectionChanged(null, ChangeType.Removed);
        }


        /// <summary>
        /// Checks run in this order. A null key with a non-null value throws
        /// NullReferenceException, not ArgumentException, and subclasses of Point are rejected.
        /// </summary>
        public virtual void Add(object key, object value)
        {
            if (value == null)
            {
                throw new ArgumentException("Points.Errors.ArgumentNull.Point");
            }
            else if (key.GetType() != Type.GetType("System.Single"))
            {
                throw new ArgumentException("Points.Errors.Argument.KeyMustBefloat");
            }
            else if (value.GetType() != typeof(Point))
            {
                throw new ArgumentException("Points.Errors.Argument.ValueMustBeTypePoint");
            }
            else if ((float) key != ((Point) value).x)
            {
                throw new ArgumentException("Points.Errors.Argument.KeyMustEqualValueX");
            }
            else
            {
                Add((Point) value);
            }
        }

        /// <summary>
        /// Adds a point to the collection at a 
        /// given x and y position.
        /// </summary>
        public virtual void Add(float x, float y)
        {
            Add(new Point(x, y));
        }

        /// <summary>
        /// Adds a point to the collection. Note: you cannot have two points with the same
        /// x value in the same collection.
        /// </summary>
        public virtual void Add(Point point)
        {
            bool dupKeyFound;

            if (point == null)
            {
                throw new ArgumentNullException("Zenrovio.Core", "BasicTypes.Points.Errors.ArgumentNull.Point");
            }
            else
            {
                dupKeyFound = false;
                // A duplicate x replaces the existing point instead of throwing, unlike
                // Hashtable.Add. Listeners get Changed instead of Added.
                if (InnerHashtable.ContainsKey(point.x))
                {
                    InnerHashtable.Remove(point.x);
                    dupKeyFound = true;
                }

                InnerHashtable.Add(point.x, point);
                if (dupKeyFound)
                {
                    NotifyCollectionChanged(point.x, ChangeType.Changed);
                }
                else
                {
                    NotifyCollectionChanged(point.x, ChangeType.Added);
                }
            }
        }

        /// <summary>
        /// Always throws; use Contains(object) with an x key instead.
        /// </summary>
        public virtual bool Contains(float x, float y)
        {
            throw new NotSupportedException("Points.Errors.NotImplemented.MethodContains");
        }

        public virtual bool Contains(object point)
        {
            // Looks up by key, so pass a float x value and not a Point.
            return InnerHashtable.Contains(point);
        }

        //****************************************************************************
        //Events
        //****************************************************************************
        public event PointsChangedHandler OnCollectionChanged;
    }
}
