/*
 * Orders two Op values of the same case for a comparison driven by an IComparer. It first switches
 * on the tag of the left operand, then compares the case fields in declaration order. Each case is
 * cast to its concrete type on both sides and handed to one of four lexicographic helpers chosen
 * by the field shape: two Adj, three Adj, Adj-double-Adj, or double-Adj-Adj. The helpers stop at
 * the first non-zero result, so later fields are compared only when earlier ones tie. Adj fields
 * go through F# generic comparison with the supplied comparer, and double fields go through
 * CompareFloat, which consults the comparer only when NaN is involved.
 */
namespace DiffSharp.AD
{
    using System.Collections;
    using Microsoft.FSharp.Core;

    public static partial class Reverse
    {
        internal static int CompareOpsWithComparer(IComparer comp, Op @this, Op obj, Unit unitVar)
        {
            // Tags 1 to 33 map to named cases, and every other tag, the Add case among them, falls
            // to the default branch.
            switch (@this.Tag)
            {
            case 1:
            {
                Op.AddCons x = (Op.AddCons)@this;
                Op.AddCons y = (Op.AddCons)obj;
                // AddCons holds two Adj fields, so item1 decides the order unless it ties, in
                // which case item2 does.
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 2:
            {
                Op.Sub x = (Op.Sub)@this;
                Op.Sub y = (Op.Sub)obj;
                // Binary cases with two Adj operands keep three Adj fields and are compared item1,
                // then item2, then item3.
                return CompareAdjTriple(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 3:
            {
                Op.SubAdjCons x = (Op.SubAdjCons)@this;
                Op.SubAdjCons y = (Op.SubAdjCons)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 4:
            {
                Op.SubConsAdj x = (Op.SubConsAdj)@this;
                Op.SubConsAdj y = (Op.SubConsAdj)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 5:
            {
                Op.Mul x = (Op.Mul)@this;
                Op.Mul y = (Op.Mul)obj;
                return CompareAdjTriple(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 6:
            {
                Op.MulCons x = (Op.MulCons)@this;
                Op.MulCons y = (Op.MulCons)obj;
                // Mixed cases whose constant sits in the middle compare the double item2 between
                // their two Adj fields.
                return CompareAdjConsAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 7:
            {
                Op.Div x = (Op.Div)@this;
                Op.Div y = (Op.Div)obj;
                return CompareAdjTriple(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 8:
            {
                Op.DivAdjCons x = (Op.DivAdjCons)@this;
                Op.DivAdjCons y = (Op.DivAdjCons)obj;
                return CompareAdjConsAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 9:
            {
                Op.DivConsAdj x = (Op.DivConsAdj)@this;
                Op.DivConsAdj y = (Op.DivConsAdj)obj;
                // When the constant is the first field, it is compared before either Adj field.
                return CompareConsAdjAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 10:
            {
                Op.Pow x = (Op.Pow)@this;
                Op.Pow y = (Op.Pow)obj;
                return CompareAdjTriple(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 11:
            {
                Op.PowAdjCons x = (Op.PowAdjCons)@this;
                Op.PowAdjCons y = (Op.PowAdjCons)obj;
                return CompareAdjConsAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 12:
            {
                Op.PowConsAdj x = (Op.PowConsAdj)@this;
                Op.PowConsAdj y = (Op.PowConsAdj)obj;
                return CompareConsAdjAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 13:
            {
                Op.Atan2 x = (Op.Atan2)@this;
                Op.Atan2 y = (Op.Atan2)obj;
                return CompareAdjTriple(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 14:
            {
                Op.Atan2AdjCons x = (Op.Atan2AdjCons)@this;
                Op.Atan2AdjCons y = (Op.Atan2AdjCons)obj;
                return CompareAdjConsAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 15:
            {
                Op.Atan2ConsAdj x = (Op.Atan2ConsAdj)@this;
                Op.Atan2ConsAdj y = (Op.Atan2ConsAdj)obj;
                return CompareConsAdjAdj(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            case 16:
            {
                Op.Log x = (Op.Log)@this;
                Op.Log y = (Op.Log)obj;
                // The unary cases from Log through Round all share the two-Adj shape and differ
                // only in the cast.
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 17:
            {
                Op.Log10 x = (Op.Log10)@this;
                Op.Log10 y = (Op.Log10)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 18:
            {
                Op.Exp x = (Op.Exp)@this;
                Op.Exp y = (Op.Exp)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 19:
            {
                Op.Sin x = (Op.Sin)@this;
                Op.Sin y = (Op.Sin)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 20:
            {
                Op.Cos x = (Op.Cos)@this;
                Op.Cos y = (Op.Cos)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 21:
            {
                Op.Tan x = (Op.Tan)@this;
                Op.Tan y = (Op.Tan)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 22:
            {
                Op.Neg x = (Op.Neg)@this;
                Op.Neg y = (Op.Neg)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 23:
            {
                Op.Sqrt x = (Op.Sqrt)@this;
                Op.Sqrt y = (Op.Sqrt)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 24:
            {
                Op.Sinh x = (Op.Sinh)@this;
                Op.Sinh y = (Op.Sinh)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 25:
            {
                Op.Cosh x = (Op.Cosh)@this;
                Op.Cosh y = (Op.Cosh)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 26:
            {
                Op.Tanh x = (Op.Tanh)@this;
                Op.Tanh y = (Op.Tanh)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 27:
            {
                Op.Asin x = (Op.Asin)@this;
                Op.Asin y = (Op.Asin)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 28:
            {
                Op.Acos x = (Op.Acos)@this;
                Op.Acos y = (Op.Acos)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 29:
            {
                Op.Atan x = (Op.Atan)@this;
                Op.Atan y = (Op.Atan)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 30:
            {
                Op.Abs x = (Op.Abs)@this;
                Op.Abs y = (Op.Abs)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 31:
            {
                Op.Floor x = (Op.Floor)@this;
                Op.Floor y = (Op.Floor)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 32:
            {
                Op.Ceil x = (Op.Ceil)@this;
                Op.Ceil y = (Op.Ceil)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            case 33:
            {
                Op.Round x = (Op.Round)@this;
                Op.Round y = (Op.Round)obj;
                return CompareAdjPair(comp, x.item1, y.item1, x.item2, y.item2);
            }
            default:
            {
                // Reached for Add and for any tag not listed above; if @this is not actually an
                // Add, this cast throws.
                Op.Add x = (Op.Add)@this;
                Op.Add y = (Op.Add)obj;
                return CompareAdjTriple(comp, x.item1, y.item1, x.item2, y.item2, x.item3, y.item3);
            }
            }
        }

        /// <summary>
        /// Delegates to F# generic comparison and passes comp through, so any nested comparison
        /// inside Adj uses the same comparer.
        /// </summary>
        private static int CompareAdj(IComparer comp, Adj x, Adj y)
        {
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Adj>(comp, x, y);
        }

        /// <summary>
        /// Orders two doubles numerically. For example, q = 1.5 and s = 2.0 return -1 at the first
        /// test, and q = s = 3.0 returns 0 at the third.
        /// </summary>
        private static int CompareFloat(IComparer comp, double q, double s)
        {
            if (q < s)
            {
                return -1;
            }
            if (q > s)
            {
                return 1;
            }
            if (q == s)
            {
                return 0;
            }
            // Reached only when none of <, > or == holds, which for doubles means q or s is NaN,
            // so the comparer decides where NaN sorts.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, q, s);
        }

        /// <summary>
        /// Lexicographic over two pairs. If the first result is 0 and the second is -1, the answer
        /// is -1, and a non-zero first result skips the second comparison entirely.
        /// </summary>
        private static int CompareAdjPair(IComparer comp, Adj x1, Adj y1, Adj x2, Adj y2)
        {
            int c = CompareAdj(comp, x1, y1);
            if (c != 0)
            {
                return c;
            }
            return CompareAdj(comp, x2, y2);
        }

        /// <summary>
        /// Compares the first pair, then reuses CompareAdjPair for the remaining two, giving the
        /// same short-circuit order over three fields.
        /// </summary>
        private static int CompareAdjTriple(IComparer comp, Adj x1, Adj y1, Adj x2, Adj y2, Adj x3, Adj y3)
        {
            int c = CompareAdj(comp, x1, y1);
            if (c != 0)
            {
                return c;
            }
            return CompareAdjPair(comp, x2, y2, x3, y3);
        }

        /// <summary>
        /// Comparison follows field order: item1 (Adj), item2 (double), item3 (Adj). For example,
        /// equal first Adj fields with q = 2.0 and s = 0.5 return 1 without looking at item3.
        /// </summary>
        private static int CompareAdjConsAdj(IComparer comp, Adj x1, Adj y1, double q, double s, Adj x3, Adj y3)
        {
            int c = CompareAdj(comp, x1, y1);
            if (c != 0)
            {
                return c;
            }
            int d = CompareFloat(comp, q, s);
            if (d != 0)
            {
                return d;
            }
            return CompareAdj(comp, x3, y3);
        }

        /// <summary>
        /// The constant comes first here. For example, q = -1.0 against s = 4.0 returns -1
        /// immediately, and only equal constants go on to the two Adj fields.
        /// </summary>
        private static int CompareConsAdjAdj(IComparer comp, double q, double s, Adj x2, Adj y2, Adj x3, Adj y3)
        {
            int c = CompareFloat(comp, q, s);
            if (c != 0)
            {
                return c;
            }
            return CompareAdjPair(comp, x2, y2, x3, y3);
        }
    }
}
