/*
 * Turns a single-precision number into a one-element F# list holding a constant quotation typed as
 * Single, wrapped as F# function values that F# code can invoke. Both classes give the same
 * result.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace DiffSharp.Symbolic
{
    public static partial class Float32
    {
        public static partial class ExprOps
        {
            [Serializable]
            internal partial class SingleToExprListFunc : FSharpFunc<float, FSharpList<FSharpExpr>>
            {
                public override FSharpList<FSharpExpr> Invoke(float a)
                {
                    // Consing onto Empty yields exactly one element, so 2.5f becomes a list
                    // holding only Value(2.5f).
                    return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value(a, typeof(float)), FSharpList<FSharpExpr>.Empty);
                }
            }

            [Serializable]
            internal class SingleToExprListFunc2 : FSharpFunc<float, FSharpList<FSharpExpr>>
            {
                /// <summary>
                /// Being internal, only this assembly can create instances.
                /// </summary>
                internal SingleToExprListFunc2()
                {
                }

                public override FSharpList<FSharpExpr> Invoke(float a)
                {
                    // Builds the same single-element list as the other class.
                    return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value(a, typeof(float)), FSharpList<FSharpExpr>.Empty);
                }
            }
        }
    }
}
