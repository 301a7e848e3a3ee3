/*
 * Computes derivatives and gradients of quoted F# functions of doubles by turning each input value
 * into a quoted constant and passing the quotation and those constants to
 * Float32.ExprOps.gradAt<double>. diff reduces to grad with a one-element input.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;

namespace DiffSharp.Symbolic
{
    public static partial class Float64 {
        /// <summary>
        /// The derivative of the quoted function f at x.
        /// </summary>
        public static double diff(FSharpExpr<FSharpFunc<double, double>> f, double x)
        {
            // The scalar becomes the array {x}, so the derivative is entry 0 of grad's result.
            return grad(f, new[] { x })[0];
        }

        /// <summary>
        /// The gradient at x of the quoted curried lambda f, which takes one double per variable.
        /// </summary>
        public static double[] grad(FSharpExpr f, double[] x)
        {
            // Each double becomes its own one-item list of a quoted value, so {1.0, 2.0} yields
            // [[Value 1.0]; [Value 2.0]], one group per element.
            return Float32.ExprOps.gradAt<double>(f, ListModule.Map(new ExprOps.ValueListFunc(), ListModule.OfArray(x)));
        }

        public static partial class ExprOps
        {
            internal partial class ValueListFunc : FSharpFunc<double, FSharpList<FSharpExpr>>
            {
                public override FSharpList<FSharpExpr> Invoke(double a)
                {
                    // Consing onto Empty gives a single-item list, and typeof(double) sets the
                    // quoted constant's type.
                    return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value(a, typeof(double)), FSharpList<FSharpExpr>.Empty);
                }
            }
            [Serializable]
            internal class ValueListFunc2 : FSharpFunc<double, FSharpList<FSharpExpr>>
            {
                internal ValueListFunc2()
                {
                }

                public override FSharpList<FSharpExpr> Invoke(double a)
                {
                    // Builds the same single-item list of one quoted double as
                    // ValueListFunc.Invoke.
                    return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value(a, typeof(double)), FSharpList<FSharpExpr>.Empty);
                }
            }
        }
    }
}
