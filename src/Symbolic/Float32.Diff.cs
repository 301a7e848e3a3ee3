/*
 * Differentiates F# quotations symbolically, then evaluates the derivative at a point. diffExpr
 * walks an expression recursively and builds a new quotation by rules for literals, variables,
 * lambdas, lets and F# core operator calls. Any other combination is rebuilt over differentiated
 * children. gradAt peels the curried lambdas of f, differentiates the whole lambda once per
 * parameter, applies each derivative to the point and evaluates it. Constants and operator calls
 * are built in the type of the variable, so the resulting trees stay well typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Quotations;

namespace DiffSharp.Symbolic {
  public static partial class Float32 {
    /// <summary>
    /// The derivative of the quoted function f at x.
    /// </summary>
    public static float diff(FSharpExpr<FSharpFunc<float, float>> f, float x) {
      // The single-parameter lambda gives exactly one partial, which is returned.
      return grad(f, new[] { x })[0];
    }
    /// <summary>
    /// The gradient at x of the quoted curried lambda f, which takes one float per variable.
    /// </summary>
    public static float[] grad(FSharpExpr f, float[] x) {
      // Each float is mapped by FloatToExprListFunc into its own argument list, producing the
      // one-list-per-variable point that gradAt applies.
      return ExprOps.gradAt<float>(f, ListModule.Map(new ExprOps.FloatToExprListFunc(), ListModule.OfArray(x)));
    }
    public static partial class ExprOps {
      /// <summary>
      /// The derivative of expr with respect to v. Its constants are built in v's own type, so it
      /// serves both float and double.
      /// </summary>
      public static FSharpExpr diffExpr(FSharpVar v, FSharpExpr expr) {
        // t is the element type, and every constant and operator call built below uses it.
        Type t = v.Type;
        if (PatternsModule.ValuePattern(expr) != null) {
          // A literal has derivative 0.
          return constant(0.0, t);
        }
        var variable = PatternsModule.VarPattern(expr);
        if (variable != null) {
          // Only the variable being differentiated gives 1; any other variable, such as another
          // lambda parameter, acts as a constant.
          return constant(variable.Value.Equals(v) ? 1.0 : 0.0, t);
        }
        var lambda = PatternsModule.LambdaPattern(expr);
        if (lambda != null) {
          // Keeping the parameter means the derivative is still a function of the same arguments,
          // so it can be applied to the point.
          return FSharpExpr.Lambda(lambda.Value.Item1, diffExpr(v, lambda.Value.Item2));
        }
        var let = PatternsModule.LetPattern(expr);
        if (let != null) {
          FSharpVar bound = let.Value.Item1;
          FSharpOption<FSharpExpr> value = FSharpOption<FSharpExpr>.Some(let.Value.Item2);
          // Inlines the bound value into the body before differentiating, so a let-bound
          // subexpression that depends on v still contributes. The substitution returns null,
          // meaning None, for other variables, leaving them unchanged.
          return diffExpr(v, let.Value.Item3.Substitute(
            FSharpFunc<FSharpVar, FSharpOption<FSharpExpr>>.FromConverter(w => w.Equals(bound) ? value : null)));
        }
        var call = PatternsModule.CallPattern(expr);
        // Only calls declared on F# Operators get a rule; other calls reach the generic rebuild at
        // the end.
        if (call != null && call.Value.Item2.DeclaringType == typeof(Operators)) {
          FSharpExpr[] a = ListModule.ToArray(call.Value.Item3);
          // op builds an operator call in type t, c builds a constant in t, and d(i) builds the
          // derivative of argument i.
          FSharpExpr op(string name, params FSharpExpr[] args) => operatorCall(name, t, args);
          FSharpExpr c(double value) => constant(value, t);
          FSharpExpr d(int i) => diffExpr(v, a[i]);
          switch (call.Value.Item2.Name) {
            case "op_Addition":
            case "op_Subtraction":
              return op(call.Value.Item2.Name, d(0), d(1));
            case "op_Multiply":
              // Product rule: a'·b + a·b'.
              return op("op_Addition", op("op_Multiply", d(0), a[1]), op("op_Multiply", a[0], d(1)));
            case "op_Division":
              // Quotient rule: (a'·b - a·b')/b².
              return op("op_Division",
                op("op_Subtraction", op("op_Multiply", d(0), a[1]), op("op_Multiply", a[0], d(1))),
                op("op_Multiply", a[1], a[1]));
            case "op_Exponentiation": {
              // For x ** 2 at x = -3 this term alone gives 2·(-3)·1 = -6.
              FSharpExpr dBase = op("op_Multiply", op("op_Multiply", a[1], op("op_Exponentiation", a[0], op("op_Subtraction", a[1], c(1.0)))), d(0));
              // An exponent free of v leaves out the log term, which is NaN where the base is not positive.
              return !a[1].GetFreeVars().Contains(v) ? dBase
                : op("op_Addition", dBase, op("op_Multiply", op("op_Multiply", expr, op("Log", a[0])), d(1)));
            }
            case "Atan2":
              // For atan2(y, x), with y = a[0] and x = a[1], the derivative is (x·y' - y·x')/(y² +
              // x²).
              return op("op_Division",
                op("op_Subtraction", op("op_Multiply", a[1], d(0)), op("op_Multiply", a[0], d(1))),
                op("op_Addition", op("op_Multiply", a[0], a[0]), op("op_Multiply", a[1], a[1])));
            case "op_UnaryNegation":
              return op("op_UnaryNegation", d(0));
            case "Log":
              return op("op_Division", d(0), a[0]);
            case "Log10":
              return op("op_Division", d(0), op("op_Multiply", a[0], c(Math.Log(10.0))));
            case "Exp":
              // The expression itself, e^u, serves as its own derivative factor. Sqrt below
              // likewise reuses √u in 1/(2√u).
              return op("op_Multiply", expr, d(0));
            case "Sin":
              return op("op_Multiply", op("Cos", a[0]), d(0));
            case "Cos":
              return op("op_Multiply", op("op_UnaryNegation", op("Sin", a[0])), d(0));
            case "Tan":
              // Tan and Tanh divide by cos² and cosh² of the argument rather than reusing the
              // result.
              return op("op_Division", d(0), op("op_Multiply", op("Cos", a[0]), op("Cos", a[0])));
            case "Sqrt":
              return op("op_Division", d(0), op("op_Multiply", c(2.0), expr));
            case "Sinh":
              return op("op_Multiply", op("Cosh", a[0]), d(0));
            case "Cosh":
              return op("op_Multiply", op("Sinh", a[0]), d(0));
            case "Tanh":
              return op("op_Division", d(0), op("op_Multiply", op("Cosh", a[0]), op("Cosh", a[0])));
            case "Asin":
              return op("op_Division", d(0), op("Sqrt", op("op_Subtraction", c(1.0), op("op_Multiply", a[0], a[0]))));
            case "Acos":
              return op("op_UnaryNegation", op("op_Division", d(0), op("Sqrt", op("op_Subtraction", c(1.0), op("op_Multiply", a[0], a[0])))));
            case "Atan":
              return op("op_Division", d(0), op("op_Addition", c(1.0), op("op_Multiply", a[0], a[0])));
            case "Abs": {
              FSharpExpr sign = operatorCall(t == typeof(float) ? "ToSingle" : "ToDouble", typeof(int), new[] { op("Sign", a[0]) });
              return op("op_Multiply", sign, d(0));
            }
            case "Floor":
            case "Ceiling":
            case "Round":
              // The derivative is 0 wherever it exists.
              return c(0.0);
          }
        }
        // Vars and lambdas were handled above, so only a combination shape reaches this cast. The
        // node is rebuilt with each child mapped through DiffExprFunc for v.
        var shape = (FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)
          ExprShapeModule.ShapePattern(expr);
        return ExprShapeModule.RebuildShapeCombination(shape.Item.Item1, ListModule.Map(new DiffExprFunc(v), shape.Item.Item2));
      }
      /// <summary>
      /// The derivatives of the curried lambda f with respect to each of its arguments, each
      /// evaluated at the point, given as one argument list per variable.
      /// </summary>
      internal static T[] gradAt<T>(FSharpExpr f, FSharpList<FSharpList<FSharpExpr>> point) {
        var partials = new List<T>();
        // Each step peels off one curried parameter. fun x -> fun y -> x * y yields two partials,
        // and an f with no lambda yields an empty array.
        for (var lambda = PatternsModule.LambdaPattern(f); lambda != null; lambda = PatternsModule.LambdaPattern(lambda.Value.Item2)) {
          // The whole f is differentiated, lambdas included, so it takes the same arguments. At
          // point [[2]; [3]] for x * y, the x partial evaluates to 3 and the y partial to 2.
          partials.Add((T)LeafExpressionConverter.EvaluateQuotation(FSharpExpr.Applications(diffExpr(lambda.Value.Item1, f), point)));
        }
        return partials.ToArray();
      }
      private static FSharpExpr constant(double value, Type t) {
        // Convert.ChangeType turns the double into t, for example 1.0 into a float 1, so the
        // literal matches the tree's type.
        return FSharpExpr.Value(Convert.ChangeType(value, t), t);
      }
      /// <summary>
      /// A call of the F# operator or function with the given name on arguments of type t.
      /// </summary>
      private static FSharpExpr operatorCall(string name, Type t, FSharpExpr[] args) {
        // The Operators member is found by name, and every generic argument is set to t. When t is
        // float, op_Addition's two operand types and its result type are all float.
        var method = typeof(Operators).GetMethod(name);
        var types = new Type[method.GetGenericArguments().Length];
        Array.Fill(types, t);
        return FSharpExpr.Call(method.MakeGenericMethod(types), ListModule.OfArray(args));
      }
    }
  }
}
