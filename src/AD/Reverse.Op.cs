/*
 * Defines the fixed set of operation records that Adj arithmetic pushes onto the trace and
 * ReverseSweep pops. Each concrete case is a sealed class with its own tag. It derives from one of
 * four shape classes, which fix which fields are operands, which is a constant and which is the
 * result. Comparison orders by tag first and hands cases with equal tags to CompareOps or
 * CompareOpsWithComparer. Equality is defined as CompareTo returning 0, and hashing goes through
 * GetOpHashCode.
 */
namespace DiffSharp.AD
{
    using System;
    using System.Collections;
    using Microsoft.FSharp.Core;

    public static partial class Reverse
    {
        /// <summary>
        /// An operation recorded on the trace. The last Adj of each case is the result, the other
        /// Adj fields are its operands and a double field is a constant. Ops order, equal and hash
        /// structurally, as F# union values do: by tag first, then field by field.
        /// </summary>
        public abstract class Op : IComparable, IStructuralComparable, IStructuralEquatable
        {
            /// <summary>
            /// private protected lets only derived types in this assembly subclass Op, so other
            /// assemblies cannot add cases.
            /// </summary>
            private protected Op(int tag)
            {
                Tag = tag;
            }

            /// <summary>
            /// Tags run from 0 for Add to 33 for Round, each used once. The tag decides the first
            /// step of every comparison.
            /// </summary>
            public int Tag { get; }

            public int CompareTo(object obj)
            {
                Op other = (Op)obj;
                // When tags differ, their difference decides the order: Add (0) against Mul (5)
                // returns -5, so Add sorts first. The cast throws InvalidCastException when obj is
                // not an Op.
                return Tag != other.Tag ? Tag - other.Tag : CompareOps(this, other, null);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                Op other = (Op)obj;
                // Same as the single-argument form, except that the caller's comparer is passed on
                // for cases with the same tag.
                return Tag != other.Tag ? Tag - other.Tag : CompareOpsWithComparer(comp, this, other, null);
            }

            public override bool Equals(object obj)
            {
                // Two ops are equal exactly when the comparison ranks them together, so Equals
                // never disagrees with CompareTo.
                return obj is Op other && CompareTo(other) == 0;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // The supplied comparer is not used; structural equality falls back to
                // Equals(object).
                return Equals(obj);
            }

            public override int GetHashCode()
            {
                // The plain hash passes F#'s generic equality comparer where the structural
                // overload would pass the caller's comparer.
                return GetOpHashCode(LanguagePrimitives.GenericEqualityComparer, this, null);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return GetOpHashCode(comp, this, null);
            }

            /// <summary>Cases with two operands and a result.</summary>
            public abstract class Triple : Op
            {
                /// <summary>
                /// item1 and item2 are the left and right operands and item3 is the result.
                /// ReverseSweep reads these fields by position, so swapping them would send
                /// adjoints to the wrong operand.
                /// </summary>
                internal readonly Adj item1, item2, item3;

                private protected Triple(int tag, Adj item1, Adj item2, Adj item3) : base(tag)
                {
                    this.item1 = item1; this.item2 = item2; this.item3 = item3;
                }
            }

            /// <summary>Cases with one operand and a result.</summary>
            public abstract class Pair : Op
            {
                /// <summary>
                /// item1 is the operand and item2 the result. The constant-add and
                /// constant-subtract cases also use this shape, because their local derivative is
                /// ±1 and needs no constant.
                /// </summary>
                internal readonly Adj item1, item2;

                private protected Pair(int tag, Adj item1, Adj item2) : base(tag)
                {
                    this.item1 = item1; this.item2 = item2;
                }
            }

            /// <summary>Cases with an operand, a constant and a result.</summary>
            public abstract class AdjConsAdj : Op
            {
                /// <summary>
                /// item2 is the right-hand constant, which MulCons, DivAdjCons, PowAdjCons and
                /// Atan2AdjCons all use in their derivative.
                /// </summary>
                internal readonly Adj item1, item3;
                internal readonly double item2;

                private protected AdjConsAdj(int tag, Adj item1, double item2, Adj item3) : base(tag)
                {
                    this.item1 = item1; this.item2 = item2; this.item3 = item3;
                }
            }

            /// <summary>Cases with a constant, an operand and a result.</summary>
            public abstract class ConsAdjAdj : Op
            {
                /// <summary>
                /// item1 is the left-hand constant, for the non-commuting cases where the Adj is
                /// the right argument.
                /// </summary>
                internal readonly double item1;
                internal readonly Adj item2, item3;

                private protected ConsAdjAdj(int tag, double item1, Adj item2, Adj item3) : base(tag)
                {
                    this.item1 = item1; this.item2 = item2; this.item3 = item3;
                }
            }

            /// <summary>
            /// Tags follow declaration order and must stay unique, because comparison ranks cases
            /// by tag. A new case also needs a branch in ReverseSweep; otherwise no adjoint flows
            /// back through it.
            /// </summary>
            public sealed class Add : Triple { public Add(Adj item1, Adj item2, Adj item3) : base(0, item1, item2, item3) { } }
            /// <summary>
            /// One AddCons case, and one tag, covers both a + c and c + a.
            /// </summary>
            public sealed class AddCons : Pair { public AddCons(Adj item1, Adj item2) : base(1, item1, item2) { } }
            public sealed class Sub : Triple { public Sub(Adj item1, Adj item2, Adj item3) : base(2, item1, item2, item3) { } }
            public sealed class SubAdjCons : Pair { public SubAdjCons(Adj item1, Adj item2) : base(3, item1, item2) { } }
            public sealed class SubConsAdj : Pair { public SubConsAdj(Adj item1, Adj item2) : base(4, item1, item2) { } }
            public sealed class Mul : Triple { public Mul(Adj item1, Adj item2, Adj item3) : base(5, item1, item2, item3) { } }
            /// <summary>
            /// MulCons stores the Adj first whichever side the constant was on.
            /// </summary>
            public sealed class MulCons : AdjConsAdj { public MulCons(Adj item1, double item2, Adj item3) : base(6, item1, item2, item3) { } }
            public sealed class Div : Triple { public Div(Adj item1, Adj item2, Adj item3) : base(7, item1, item2, item3) { } }
            public sealed class DivAdjCons : AdjConsAdj { public DivAdjCons(Adj item1, double item2, Adj item3) : base(8, item1, item2, item3) { } }
            /// <summary>
            /// The derivative with respect to item2, -c/b², is computed in the sweep from the
            /// result as -r/b.
            /// </summary>
            public sealed class DivConsAdj : ConsAdjAdj { public DivConsAdj(double item1, Adj item2, Adj item3) : base(9, item1, item2, item3) { } }
            public sealed class Pow : Triple { public Pow(Adj item1, Adj item2, Adj item3) : base(10, item1, item2, item3) { } }
            public sealed class PowAdjCons : AdjConsAdj { public PowAdjCons(Adj item1, double item2, Adj item3) : base(11, item1, item2, item3) { } }
            public sealed class PowConsAdj : ConsAdjAdj { public PowConsAdj(double item1, Adj item2, Adj item3) : base(12, item1, item2, item3) { } }
            public sealed class Atan2 : Triple { public Atan2(Adj item1, Adj item2, Adj item3) : base(13, item1, item2, item3) { } }
            public sealed class Atan2AdjCons : AdjConsAdj { public Atan2AdjCons(Adj item1, double item2, Adj item3) : base(14, item1, item2, item3) { } }
            public sealed class Atan2ConsAdj : ConsAdjAdj { public Atan2ConsAdj(double item1, Adj item2, Adj item3) : base(15, item1, item2, item3) { } }
            public sealed class Log : Pair { public Log(Adj item1, Adj item2) : base(16, item1, item2) { } }
            public sealed class Log10 : Pair { public Log10(Adj item1, Adj item2) : base(17, item1, item2) { } }
            public sealed class Exp : Pair { public Exp(Adj item1, Adj item2) : base(18, item1, item2) { } }
            public sealed class Sin : Pair { public Sin(Adj item1, Adj item2) : base(19, item1, item2) { } }
            public sealed class Cos : Pair { public Cos(Adj item1, Adj item2) : base(20, item1, item2) { } }
            public sealed class Tan : Pair { public Tan(Adj item1, Adj item2) : base(21, item1, item2) { } }
            public sealed class Neg : Pair { public Neg(Adj item1, Adj item2) : base(22, item1, item2) { } }
            public sealed class Sqrt : Pair { public Sqrt(Adj item1, Adj item2) : base(23, item1, item2) { } }
            public sealed class Sinh : Pair { public Sinh(Adj item1, Adj item2) : base(24, item1, item2) { } }
            public sealed class Cosh : Pair { public Cosh(Adj item1, Adj item2) : base(25, item1, item2) { } }
            public sealed class Tanh : Pair { public Tanh(Adj item1, Adj item2) : base(26, item1, item2) { } }
            public sealed class Asin : Pair { public Asin(Adj item1, Adj item2) : base(27, item1, item2) { } }
            public sealed class Acos : Pair { public Acos(Adj item1, Adj item2) : base(28, item1, item2) { } }
            public sealed class Atan : Pair { public Atan(Adj item1, Adj item2) : base(29, item1, item2) { } }
            public sealed class Abs : Pair { public Abs(Adj item1, Adj item2) : base(30, item1, item2) { } }
            /// <summary>
            /// These three carry a result like any other unary op, but ReverseSweep has no branch
            /// for them.
            /// </summary>
            public sealed class Floor : Pair { public Floor(Adj item1, Adj item2) : base(31, item1, item2) { } }
            public sealed class Ceil : Pair { public Ceil(Adj item1, Adj item2) : base(32, item1, item2) { } }
            public sealed class Round : Pair { public Round(Adj item1, Adj item2) : base(33, item1, item2) { } }
        }
    }
}
