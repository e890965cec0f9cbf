/*
 * Collects small shared types: a process-wide minimum font size, axis-swapping wrappers, an undo
 * manager and a string-to-type parser. RectangleXY, PointXY and SizeXY each wrap a System.Drawing
 * value with a horizontal flag, so layout code can read the main-axis and cross-axis parts without
 * branching; when the flag is false, width and X trade places with height and Y. UndoManager keeps
 * a bounded list of IModificationAction objects and a cursor that Undo and Redo move, and a new
 * action drops the redo tail. UniversalType maps .NET type names to short universal names and
 * back, and turns strings into typed values by reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using DYMO.Common.Resources;

// ReSharper disable CheckNamespace
namespace DYMO.Common
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Holds one static, process-wide value; the setter stores any value without checking it
    /// against the lower bound of 4 noted below.
    /// </summary>
    public static class MinFontSize
    {
        /*
         This is used in template clones in order for Roboto fonts not to be too small.
         0.2666666865348816 mm is 1pt font which is the default.
         Should be increased by one just in case for rounding purposes.
         This should never go < 4.
        */
        public static double minRobotoFontSize
        {
            get
            {
                return _minRobotoFontSize;
            }
            set
            {
                _minRobotoFontSize = value;
            }
        }

        /// <summary>
        /// The float literal 4.0f widens exactly to 4.0 as a double.
        /// </summary>
        private static double _minRobotoFontSize = 4.0f;
    }

    /// <summary>
    /// Wraps a RectangleF for orientation-neutral code: WidthHeight is the length along the main
    /// axis and HeightWidth the length across it. Example: a 10 by 20 rectangle with isHoriz false
    /// reports WidthHeight 20 and HeightWidth 10. Because this is a struct, a setter changes only
    /// this copy, and the change reaches a RectangleF only through the implicit conversion of that
    /// same instance.
    /// </summary>
    public struct RectangleXY
    {
        /// <summary>
        /// Not readonly because the WidthHeight, HeightWidth and Location setters change it in
        /// place.
        /// </summary>
        private RectangleF _rect;
        /// <summary>
        /// True makes X the main axis; it is fixed at construction.
        /// </summary>
        private readonly bool _isHoriz;

        public RectangleXY(RectangleF rect, bool isHoriz)
        {
            _rect = rect;
            _isHoriz = isHoriz;
        }

        /// <summary>
        /// Returns the wrapped rectangle, including any changes made through the setters.
        /// </summary>
        public static implicit operator RectangleF(RectangleXY value)
        {
            return value._rect;
        }

        public float WidthHeight
        {
            get
            {
                if (_isHoriz) return _rect.Width;
                return _rect.Height;
            }
            set
            {
                if (_isHoriz) _rect.Width = value;
                else _rect.Height = value;
            }
        }

        public float HeightWidth
        {
            get
            {
                if (_isHoriz) return _rect.Height;
                return _rect.Width;
            }
            set
            {
                if (_isHoriz) _rect.Height = value;
                else _rect.Width = value;
            }
        }

        /// <summary>
        /// Far edge on the main axis: Right (X + Width) when horizontal, Bottom (Y + Height)
        /// otherwise.
        /// </summary>
        public float RightBottom
        {
            get
            {
                if (_isHoriz) return _rect.Right;
                return _rect.Bottom;
            }
        }

        /// <summary>
        /// Far edge on the cross axis, the mirror of RightBottom.
        /// </summary>
        public float BottomRight
        {
            get
            {
                if (_isHoriz) return _rect.Bottom;
                return _rect.Right;
            }
        }

        /// <summary>
        /// Location is not swapped: X and Y pass through unchanged whatever the orientation.
        /// </summary>
        public PointF Location
        {
            get=> _rect.Location;
            set => _rect.Location=value;
        }
    }

    /// <summary>
    /// Point counterpart of RectangleXY: XY reads the main-axis coordinate and YX the cross-axis
    /// one. Example: point (3, 7) with isHoriz false gives XY 7 and YX 3.
    /// </summary>
    public struct PointXY
    {
        private PointF _point;
        private readonly bool _isHoriz;

        public PointXY(PointF point, bool isHoriz)
        {
            _point = point;
            _isHoriz = isHoriz;
        }

        public static implicit operator PointF(PointXY value)
        {
            return value._point;
        }

        public float XY
        {
            get
            {
                if (_isHoriz) return _point.X;
                return _point.Y;
            }
            set
            {
                if (_isHoriz) _point.X = value;
                else _point.Y = value;
            }
        }

        public float YX
        {
            get
            {
                if (_isHoriz) return _point.Y;
                return _point.X;
            }
            set
            {
                if (_isHoriz) _point.Y = value;
                else _point.X = value;
            }
        }
    }

    /// <summary>
    /// Size counterpart of RectangleXY, with the same swapping rule for WidthHeight and
    /// HeightWidth.
    /// </summary>
    public struct SizeXY
    {
        private SizeF _size;
        private readonly bool _isHoriz;

        public SizeXY(SizeF size, bool isHoriz)
        {
            _size = size;
            _isHoriz = isHoriz;
        }

        /// <summary>
        /// Width and height are real width and height, not main and cross lengths; the flag only
        /// affects the properties.
        /// </summary>
        public SizeXY(float width, float height, bool isHoriz)
        {
            _size = new SizeF(width, height);
            _isHoriz = isHoriz;
        }

        public static implicit operator SizeF(SizeXY value)
        {
            return value._size;
        }

        public float WidthHeight
        {
            get
            {
                if (_isHoriz) return _size.Width;
                return _size.Height;
            }
            set
            {
                if (_isHoriz) _size.Width = value;
                else _size.Height = value;
            }
        }

        public float HeightWidth
        {
            get
            {
                if (_isHoriz) return _size.Height;
                return _size.Width;
            }
            set
            {
                if (_isHoriz) _size.Height = value;
                else _size.Width = value;
            }
        }
    }

    /// <summary>
    /// A mutable pair of integers with public fields.
    /// </summary>
    public struct Resolution
    {
        public int X, Y;
        public Resolution(int x, int y) { X = x; Y = y; }
    }

    /// <summary>
    /// Linear undo history: actions up to undoIndex have been applied and can be undone, and
    /// actions after it were undone and can be redone. Example with A, B, C and undoIndex 2: Undo
    /// reverts C and sets the index to 1, and Redo then reapplies C and restores 2, while
    /// AddAction(D) at index 1 drops C first.
    /// </summary>
    public class UndoManager
    {
        //////////////////////////////////////////////////////////////////////////
        #region Variables
        //////////////////////////////////////////////////////////////////////////
        //maximum number of actions which would be stored in this Undo Manager
        private readonly int _maxSize = 30;
        //list of actions
        protected List<IModificationAction> actions;
        /// <summary>
        /// Index of the most recently applied action; -1 means there is nothing to undo.
        /// </summary>
        protected int undoIndex = -1;

        public int MaxSize
        {
            get { return _maxSize; }
        }
        //////////////////////////////////////////////////////////////////////////
        #endregion
        //////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////
        #region Constructor
        //////////////////////////////////////////////////////////////////////////
        public UndoManager()
        {
            actions = new List<IModificationAction>(this._maxSize);
        }

        /// <summary>
        /// The list capacity is capped at 30 only as an allocation hint; the limit that AddAction
        /// enforces is the given maxSize, which replaces the default of 30.
        /// </summary>
        public UndoManager(int maxSize)
        {
            actions = new List<IModificationAction>(Math.Min(this._maxSize, maxSize));
            this._maxSize = maxSize;
        }
        //////////////////////////////////////////////////////////////////////////
        #endregion
        //////////////////////////////////////////////////////////////////////////


        ///////////////////////////////////////////////////////////////////////
        #region Methods
        ///////////////////////////////////////////////////////////////////////
        //Add an action to the Undo Manager
        public void AddAction(IModificationAction action)
        {
            // While any suspender is alive, the action is dropped, so it neither enters the
            // history nor clears the redo tail.
            if (_suspendCount > 0)  //execute only if is not suspended
                return;

            // Discards the redo tail; when undoIndex is at the last element, the count is 0 and
            // nothing is removed.
            actions.RemoveRange(undoIndex + 1, actions.Count - undoIndex - 1);

            // When the list is full, the oldest entry is dropped. Example: maxSize 30 with 30
            // actions gives a removal count of 30 - 30 + 1 = 1, so the list is back to 30 after
            // the add.
            if (actions.Count >= this._maxSize)
                actions.RemoveRange(0, this._maxSize - this.actions.Count + 1);

            actions.Add(action);
            // The new action becomes the current undo target, so CanRedo turns false.
            undoIndex = actions.Count - 1;
        }

        //Clear all actions from Undo Manager
        public void Clear()
        {
            actions.Clear();
            // Back to the empty state, where CanUndo and CanRedo are both false.
            undoIndex = -1;
        }

        //Get value which indicates if undo is possible
        public virtual bool CanUndo => undoIndex >= 0;

        //Get value which indicates if redo is possible
        public virtual bool CanRedo => undoIndex < actions.Count - 1;

        //Undo the action
        public virtual void Undo()
        {
            if (!CanUndo) return;
            // The action is undone before the index moves, so if Undo throws, the index is left as
            // it was.
            actions[undoIndex].Undo();
            undoIndex--;
        }

        //Redo the action
        public virtual void Redo()
        {
            if (!CanRedo) return;
            // Redo targets the action just after the cursor, which is the one most recently
            // undone.
            actions[undoIndex + 1].Redo();
            undoIndex++;
        }

        //Get the description of all actions from UndoStack
        public string[] GetUndoDescriptions()
        {
            // Returns the newest first. Example: A, B, C with undoIndex 1 gives [B, A]; undoIndex
            // -1 gives an empty array.
            string[] descrs = new string[undoIndex + 1];
            for (int i = 0; i <= undoIndex; i++)
            {
                descrs[undoIndex - i] = actions[i].Description;
            }
            return descrs;
        }

        //Get the description of all actions from RedoStack
        public string[] GetRedoDescriptions()
        {
            // Returns the next redo first. Example: A, B, C with undoIndex 0 gives [B, C].
            string[] descrs = new string[actions.Count - undoIndex - 1];
            for (int i = undoIndex + 1; i < actions.Count; i++)
            {
                descrs[i - undoIndex - 1] = actions[i].Description;
            }
            return descrs;
        }

        /// <summary>
        /// Returns an undo suspender for adding new actions without them being added
        /// to the undo buffer.  
        /// </summary>
        /// <returns></returns>
        public IDisposable GetSuspender()
        {
            // Each suspender raises a shared counter when created and lowers it on Dispose, so
            // suspenders nest and recording resumes only after all of them are disposed; a using
            // block keeps the counts balanced.
            return new UndoSuspender(this);
        }

        public bool IsSuspended
        {
            get => _suspendCount > 0;
        }

        /// <summary>
        /// Used to implement the suspension for new actions.
        /// </summary>
        private class UndoSuspender : IDisposable
        {
            private readonly UndoManager _um;
            public UndoSuspender(UndoManager um)
            {
                _um = um;
                _um._suspendCount++;
            }
            public void Dispose()
            {
                _um._suspendCount--;
            }
        }
        private int _suspendCount = 0;

        //////////////////////////////////////////////////////////////////////////
        #endregion
        //////////////////////////////////////////////////////////////////////////

        public virtual IModificationAction CurrentUndoAction
        {
            get
            {
                if (CanUndo)
                {
                    // The action that Undo would revert next.
                    return actions[undoIndex];
                }
                return null;
            }

        }

        public IModificationAction CurrentRedoAction
        {
            get
            {
                if (CanRedo)
                {
                    // The action that Redo would reapply next.
                    return actions[undoIndex + 1];
                }
                return null;
            }
        }
    }

    public class UniversalType
    {
        /// <summary>
        /// Keyed by the .NET Name of each type; the value pairs the universal name with the Type.
        /// Lookups in both directions are case-sensitive.
        /// </summary>
        private static Dictionary<string, KeyValuePair<string, Type>> _types = new Dictionary<string, KeyValuePair<string, Type>>
        {
            {"Int32", new KeyValuePair<string, Type>("int", typeof(int))},
            {"String", new KeyValuePair<string, Type>("string", typeof(string))},
            {"Decimal", new KeyValuePair<string, Type>("decimal", typeof(decimal))},
            {"Double", new KeyValuePair<string, Type>("double", typeof(double))},
            {"Boolean", new KeyValuePair<string, Type>("boolean", typeof(bool))},
            {"PaperOrientation", new KeyValuePair<string, Type>("PaperOrientation", typeof(PaperOrientation))},
            {"ESimpleSize", new KeyValuePair<string, Type>("ESimpleSize", typeof(ESimpleSize))},
            {"ECableSize", new KeyValuePair<string, Type>("ECableSize", typeof(ECableSize))},
            {"EBlockType", new KeyValuePair<string, Type>("EBlockType", typeof(EBlockType))},
        };

        public static string ToUniversal(string winType)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that is not in the
            // table.
            return _types[winType].Key;
        }

        public static Type ToWinType(string universal)
        {
            Type winType = null;
            // Linear search of the values for the first matching universal name, e.g. "boolean"
            // yields typeof(bool).
            foreach (var t in _types.Values)
            {
                if (t.Key.Equals(universal))
                {
                    winType = t.Value;
                    break;
                }
            }
            if (winType == null)
            {
                throw new InvalidOperationException(string.Format("Cannot find a universal type with name:{0}", universal));
            }
            return winType;
        }


        /// <summary>
        /// Uses the type's public static Parse(string) when it has one, so numbers are parsed as by
        /// int.Parse or double.Parse under the current culture. Because Parse is called through
        /// reflection, its exceptions arrive wrapped in TargetInvocationException.
        /// </summary>
        public static T ValueFromString<T>(string value)
        {
            // The default instance is the starting value and lets the enum test below work on a
            // boxed value; it needs a parameterless constructor, which is why the non-generic
            // overload returns strings before reaching here.
            T tValue = Activator.CreateInstance<T>();

            Type type = typeof(T);
            MethodInfo parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null)
            {
                tValue = (T)parse.Invoke(null, new object[] { value });
            }

            if (parse == null)
            {
                // Enum.Parse accepts a member name, case-sensitively, or a numeric string.
                if (tValue is Enum)
                {
                    //it is Enum
                    tValue = (T)Enum.Parse(type, value);
                }
                else
                {
                    throw new NotImplementedException("The type does not have a Parse method");
                }
            }

            return tValue;
        }

        /// <summary>
        /// Example: universalType "int" with value "42" resolves to typeof(int) and returns a boxed
        /// 42; an unknown universal name throws InvalidOperationException from ToWinType.
        /// </summary>
        public static object ValueFromString(string universalType, string value)
        {
            Type winType = ToWinType(universalType);
            return ValueFromString(winType, value);
        }

        public static object ValueFromString(Type t, string value)
        {
            // Strings are returned as they are, without going through the generic path.
            if (t.Equals(typeof(string)))
            {
                return value;
            }

            object ret = null;

            Type type = typeof(UniversalType);
            // Of the three overloads, only the generic one takes a single string, so this finds
            // ValueFromString<T>, which is then closed over t.
            MethodInfo method = type.GetMethod("ValueFromString", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (method != null)
            {
                MethodInfo generic = method.MakeGenericMethod(t);
                if (generic != null)
                {
                    ret = generic.Invoke(null, new object[] { value });
                }
            }

            return ret;
        }
    }
}
