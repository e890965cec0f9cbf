/*
 * Provides a minimal optional value. Option.Some wraps a value and reports HasValue true, while
 * Option.None reports false and its Value throws InvalidOperationException, so callers test
 * HasValue before reading Value.
 */
using System;

namespace DYMO.CALROREX.Runtime {
    public static class Option {
        public static Option<T> Some<T>(T value) {
            return new SomeImpl<T>(value);
        }

        /// <summary>
        /// Each call allocates a new instance, so two None results are never the same reference.
        /// </summary>
        public static Option<T> None<T>() {
            return new NoneImpl<T>();
        }
    }

    // used internally by Option.Some
    internal class SomeImpl<T> : Option<T> {
        private readonly T _value;

        internal SomeImpl(T value) {
            this._value = value;
        }

        public bool HasValue {
            get {
                return true;
            }
        }

        public T Value {
            get {
                return this._value;
            }
        }
    }

    // used internally by Option.None
    internal class NoneImpl<T> : Option<T> {
        public bool HasValue {
            get {
                return false;
            }
        }

        public T Value {
            get {
                throw new InvalidOperationException("Option.None has no value");
            }
        }
    }
}
