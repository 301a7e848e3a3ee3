/*
 * Two F# function objects turn a double into a one-element F# list holding that number as a
 * quotation value expression, so F# code can call them like any other function.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;

namespace DiffSharp.Symbolic
{
    public static partial class Float64
    {
        public static partial class ExprOps
        {
            internal partial class DoubleToExprListFunc : FSharpFunc<double, FSharpList<FSharpExpr>>
            {
                public override FSharpList<FSharpExpr> Invoke(double a)
                {
                    // Consing onto the empty list gives exactly one element; for example, 2.5
                    // yields a list with just the constant expression 2.5.
                    return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value<double>(a), FSharpList<FSharpExpr>.Empty);
                }
            }
            [Serializable]
            internal class DoubleToExprListFunc2 : FSharpFunc<double, FSharpList<FSharpExpr>>
            {
                /// <summary>
                /// Being internal, this constructor lets only code in the same assembly create
                /// instances.
                /// </summary>
                internal DoubleToExprListFunc2()
                {
                }

                public override FSharpList<FSharpExpr> Invoke(double a)
                {
                    // Same result as the first class: one constant expression, nothing else in the
                    // list.
                    return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value<double>(a), FSharpList<FSharpExpr>.Empty);
                }
            }
        }
    }
}
