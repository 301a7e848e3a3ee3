/*
 * Orders two reverse-mode operation nodes of the same case, field by field. CompareOps switches on
 * the case tag of the first node, casts both nodes to that case and compares their fields in
 * declaration order, returning the first non-zero result. Adjoint fields go through
 * CompareAdjoints, which hands off to F#'s generic comparison, and double fields go through
 * CompareFloats. The caller must already know that both nodes carry the same tag, because each
 * branch casts the second node to the first node's case.
 */
using Microsoft.FSharp.Core;

namespace DiffSharp.AD
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Reverse
    {
        /// <summary>
        /// Compares two adjoints with F#'s generic comparison using the generic comparer, so the
        /// order comes from the comparison that Adj itself supports. Every Adj field in CompareOps
        /// goes through here, so changing this changes how every node case is ordered.
        /// </summary>
        private static int CompareAdjoints(Adj x, Adj y)
        {
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Adj>(LanguagePrimitives.GenericComparer, x, y);
        }

        /// <summary>
        /// Returns -1, 1 or 0 directly for ordinary numbers, so most double fields are settled
        /// without calling the generic comparer. For example, CompareFloats(2.0, 3.0) returns -1 at
        /// the first test.
        /// </summary>
        private static int CompareFloats(double x, double y)
        {
            if (x < y) return -1;
            if (x > y) return 1;
            if (x == y) return 0;
            // This line runs only when at least one argument is NaN, because every pair of non-NaN
            // doubles passes one of the three tests above. How NaN is ordered is left to the F#
            // generic comparer.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, x, y);
        }

        internal static int CompareOps(Op @this, Op obj, Unit unitVar)
        {
            int c;
            // Only the tag of @this is inspected. The cases are listed by tag, 1 through 33, and
            // any other tag goes to the default branch at the end.
            switch (@this.Tag)
            {
                case 1:
                {
                    // Both casts use the case picked from @this, which is why the two nodes must
                    // share a tag.
                    var a = (Op.AddCons)@this; var b = (Op.AddCons)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    // Two-field cases use this short form. For example, if item1 compares equal,
                    // the result is simply the comparison of item2.
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 2:
                {
                    // Three-adjoint cases check each field in turn and return as soon as one
                    // differs, so item3 is compared only when item1 and item2 are both equal.
                    var a = (Op.Sub)@this; var b = (Op.Sub)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 3:
                {
                    // SubAdjCons and SubConsAdj each hold two adjoint fields and no double, so
                    // both use the two-field pattern with CompareAdjoints only.
                    var a = (Op.SubAdjCons)@this; var b = (Op.SubAdjCons)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 4:
                {
                    var a = (Op.SubConsAdj)@this; var b = (Op.SubConsAdj)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 5:
                {
                    var a = (Op.Mul)@this; var b = (Op.Mul)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 6:
                {
                    // MulCons puts a double between two adjoints. As a worked case, take equal
                    // item1 fields with item2 values of 2.0 and 3.0: CompareFloats returns -1,
                    // that result is returned, and item3 is never compared.
                    var a = (Op.MulCons)@this; var b = (Op.MulCons)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareFloats(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 7:
                {
                    // Div, Pow and Atan2 follow the same three-adjoint pattern as Mul and Sub.
                    var a = (Op.Div)@this; var b = (Op.Div)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 8:
                {
                    // In the AdjCons forms that hold a double, the double is the middle field, so
                    // the first adjoint is checked before the number.
                    var a = (Op.DivAdjCons)@this; var b = (Op.DivAdjCons)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareFloats(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 9:
                {
                    var a = (Op.DivConsAdj)@this; var b = (Op.DivConsAdj)obj;
                    // In the ConsAdj forms the double is item1, so the number is compared first.
                    // Two nodes with different constants are ordered by that constant alone,
                    // whatever their adjoints hold.
                    c = CompareFloats(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 10:
                {
                    var a = (Op.Pow)@this; var b = (Op.Pow)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 11:
                {
                    // PowAdjCons and Atan2AdjCons share the DivAdjCons layout: an adjoint, then a
                    // double, then an adjoint.
                    var a = (Op.PowAdjCons)@this; var b = (Op.PowAdjCons)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareFloats(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 12:
                {
                    var a = (Op.PowConsAdj)@this; var b = (Op.PowConsAdj)obj;
                    // PowConsAdj and Atan2ConsAdj share the DivConsAdj layout, with the leading
                    // double compared before either adjoint.
                    c = CompareFloats(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 13:
                {
                    var a = (Op.Atan2)@this; var b = (Op.Atan2)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 14:
                {
                    var a = (Op.Atan2AdjCons)@this; var b = (Op.Atan2AdjCons)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareFloats(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 15:
                {
                    var a = (Op.Atan2ConsAdj)@this; var b = (Op.Atan2ConsAdj)obj;
                    c = CompareFloats(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
                case 16:
                {
                    // From here through Round, every case holds exactly two adjoint fields and
                    // uses the same two-step comparison. Only the cast target differs.
                    var a = (Op.Log)@this; var b = (Op.Log)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 17:
                {
                    var a = (Op.Log10)@this; var b = (Op.Log10)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 18:
                {
                    var a = (Op.Exp)@this; var b = (Op.Exp)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 19:
                {
                    var a = (Op.Sin)@this; var b = (Op.Sin)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 20:
                {
                    var a = (Op.Cos)@this; var b = (Op.Cos)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 21:
                {
                    var a = (Op.Tan)@this; var b = (Op.Tan)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 22:
                {
                    // Neg is grouped with the function cases because it also carries two adjoint
                    // fields.
                    var a = (Op.Neg)@this; var b = (Op.Neg)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 23:
                {
                    var a = (Op.Sqrt)@this; var b = (Op.Sqrt)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 24:
                {
                    var a = (Op.Sinh)@this; var b = (Op.Sinh)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 25:
                {
                    var a = (Op.Cosh)@this; var b = (Op.Cosh)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 26:
                {
                    var a = (Op.Tanh)@this; var b = (Op.Tanh)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 27:
                {
                    var a = (Op.Asin)@this; var b = (Op.Asin)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 28:
                {
                    var a = (Op.Acos)@this; var b = (Op.Acos)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 29:
                {
                    var a = (Op.Atan)@this; var b = (Op.Atan)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 30:
                {
                    var a = (Op.Abs)@this; var b = (Op.Abs)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 31:
                {
                    // Floor, Ceil and Round are compared like the smooth functions. Only the
                    // stored adjoints matter, not the rounding behaviour.
                    var a = (Op.Floor)@this; var b = (Op.Floor)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 32:
                {
                    var a = (Op.Ceil)@this; var b = (Op.Ceil)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                case 33:
                {
                    var a = (Op.Round)@this; var b = (Op.Round)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    return c != 0 ? c : CompareAdjoints(a.item2, b.item2);
                }
                // Every tag not matched above lands here and is cast to Add. A node of any other
                // unlisted case would therefore fail this cast.
                default:
                {
                    // Add compares three adjoints in order, like Mul, and returns 0 only when all
                    // three compare equal.
                    var a = (Op.Add)@this; var b = (Op.Add)obj;
                    c = CompareAdjoints(a.item1, b.item1);
                    if (c != 0) return c;
                    c = CompareAdjoints(a.item2, b.item2);
                    return c != 0 ? c : CompareAdjoints(a.item3, b.item3);
                }
            }
        }
    }
}
