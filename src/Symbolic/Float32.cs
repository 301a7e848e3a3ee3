/*
 * Function objects that F# can call as functions: one holds a quotation variable and passes it
 * with each expression to diffExpr, and the other two wrap a single-precision number as a
 * one-element list of constant quotations.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace DiffSharp.Symbolic {
  public static partial class Float32 {
    public static partial class ExprOps {
      internal sealed partial class DiffExprFunc : FSharpFunc<FSharpExpr, FSharpExpr> {
        /// <summary>
        /// Set once in the constructor and passed unchanged to every Invoke call.
        /// </summary>
        internal readonly FSharpVar v;
        internal DiffExprFunc(FSharpVar v) {
          this.v = v;
        }
        public override FSharpExpr Invoke(FSharpExpr x) {
          return diffExpr(v, x);
        }
      }
      [Serializable]
      internal sealed class FloatToExprListFunc : FSharpFunc<float, FSharpList<FSharpExpr>> {
        internal FloatToExprListFunc() {
        }
        public override FSharpList<FSharpExpr> Invoke(float a) {
          // Example: 2.5f gives a list holding only a Value expression of type Single.
          return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value(a, typeof(float)), FSharpList<FSharpExpr>.Empty);
        }
      }
      [Serializable]
      internal sealed class FloatToExprListFunc2 : FSharpFunc<float, FSharpList<FSharpExpr>> {
        internal FloatToExprListFunc2() {
        }
        public override FSharpList<FSharpExpr> Invoke(float a) {
          return FSharpList<FSharpExpr>.Cons(FSharpExpr.Value(a, typeof(float)), FSharpList<FSharpExpr>.Empty);
        }
      }
    }
  }
}
