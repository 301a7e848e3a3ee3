/*
 * Computes gradients by reverse-mode differentiation: each Adj operation computes its primal value
 * right away and, through Record, pushes an Op onto the shared Trace. The Op holds references to
 * the operands and the new result. grad clears Trace, wraps the inputs, runs the function, seeds
 * the output's adjoint with 1 and calls ReverseSweep. ReverseSweep pops ops newest first and adds
 * each result's adjoint into its operands. Trace is a single static stack, so one grad call must
 * finish recording and sweeping before another starts recording.
 */
namespace DiffSharp.AD
{
    using System;
    using System.Collections.Generic;
    using Microsoft.FSharp.Core;

    public static partial class Reverse
    {
        /// <summary>
        /// The operations recorded since the last call of diff or grad, the latest on top.
        /// </summary>
        public static Stack<Op> Trace { get; } = new Stack<Op>();

        /// <summary>
        /// A number with its primal P and its adjoint A. It compares, equals and hashes by P.
        /// Every operation on it records an Op on the trace and returns a new Adj.
        /// </summary>
        public sealed class Adj : IComparable
        {
            public Adj(double p)
            {
                P = p;
            }

            public double P { get; }

            /// <summary>
            /// A new Adj starts with adjoint 0, and ReverseSweep only adds into it. An Adj used by
            /// several ops therefore collects the sum of their contributions: in x*x, x gets x.P
            /// added twice, giving 2x.
            /// </summary>
            public double A { get; set; }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException when obj is not an Adj. Ordering looks only
                // at primals, so Adj values sort like their doubles.
                return P.CompareTo(((Adj)obj).P);
            }

            public override bool Equals(object obj)
            {
                // Two distinct nodes with equal primals are equal here, so equality cannot tell
                // trace nodes apart. ReverseSweep works through the object references stored in
                // each Op instead.
                return obj is Adj other && P.Equals(other.P);
            }

            public override int GetHashCode()
            {
                return P.GetHashCode();
            }

            /// <summary>
            /// The result is created first because the Op must hold a reference to it. Pushing the
            /// Op before returning puts it above every op that produced its operands, which is the
            /// order ReverseSweep depends on.
            /// </summary>
            private static Adj Record(double p, Func<Adj, Op> op)
            {
                Adj r = new Adj(p);
                Trace.Push(op(r));
                return r;
            }

            public static Adj operator +(Adj a, Adj b) => Record(a.P + b.P, r => new Op.Add(a, b, r));
            /// <summary>
            /// For a+c and c+b the derivative with respect to the Adj is 1, so AddCons keeps only
            /// the operand and the result, not the constant.
            /// </summary>
            public static Adj operator +(Adj a, double b) => Record(a.P + b, r => new Op.AddCons(a, r));
            public static Adj operator +(double a, Adj b) => Record(a + b.P, r => new Op.AddCons(b, r));
            public static Adj operator -(Adj a, Adj b) => Record(a.P - b.P, r => new Op.Sub(a, b, r));
            /// <summary>
            /// a-c has derivative 1 in a, while c-b has derivative -1 in b. They are separate cases
            /// so the sweep applies the right sign.
            /// </summary>
            public static Adj operator -(Adj a, double b) => Record(a.P - b, r => new Op.SubAdjCons(a, r));
            public static Adj operator -(double a, Adj b) => Record(a - b.P, r => new Op.SubConsAdj(b, r));
            public static Adj operator *(Adj a, Adj b) => Record(a.P * b.P, r => new Op.Mul(a, b, r));
            public static Adj operator *(Adj a, double b) => Record(a.P * b, r => new Op.MulCons(a, b, r));
            /// <summary>
            /// c*b is recorded with the Adj first, as MulCons(b, c, r), so one case covers both
            /// operand orders.
            /// </summary>
            public static Adj operator *(double a, Adj b) => Record(a * b.P, r => new Op.MulCons(b, a, r));
            public static Adj operator /(Adj a, Adj b) => Record(a.P / b.P, r => new Op.Div(a, b, r));
            public static Adj operator /(Adj a, double b) => Record(a.P / b, r => new Op.DivAdjCons(a, b, r));
            /// <summary>
            /// c/b is not commutative and its derivative needs the constant, so it has its own case
            /// with the constant first.
            /// </summary>
            public static Adj operator /(double a, Adj b) => Record(a / b.P, r => new Op.DivConsAdj(a, b, r));
            public static Adj Pow(Adj a, Adj b) => Record(Math.Pow(a.P, b.P), r => new Op.Pow(a, b, r));
            public static Adj Pow(Adj a, double b) => Record(Math.Pow(a.P, b), r => new Op.PowAdjCons(a, b, r));
            public static Adj Pow(double a, Adj b) => Record(Math.Pow(a, b.P), r => new Op.PowConsAdj(a, b, r));
            public static Adj Atan2(Adj a, Adj b) => Record(Math.Atan2(a.P, b.P), r => new Op.Atan2(a, b, r));
            public static Adj Atan2(Adj a, double b) => Record(Math.Atan2(a.P, b), r => new Op.Atan2AdjCons(a, b, r));
            public static Adj Atan2(double a, Adj b) => Record(Math.Atan2(a, b.P), r => new Op.Atan2ConsAdj(a, b, r));
            /// <summary>
            /// Each unary operation records one operand and its result.
            /// </summary>
            public static Adj operator -(Adj a) => Record(-a.P, r => new Op.Neg(a, r));
            public static Adj Log(Adj a) => Record(Math.Log(a.P), r => new Op.Log(a, r));
            public static Adj Log10(Adj a) => Record(Math.Log10(a.P), r => new Op.Log10(a, r));
            public static Adj Exp(Adj a) => Record(Math.Exp(a.P), r => new Op.Exp(a, r));
            public static Adj Sin(Adj a) => Record(Math.Sin(a.P), r => new Op.Sin(a, r));
            public static Adj Cos(Adj a) => Record(Math.Cos(a.P), r => new Op.Cos(a, r));
            public static Adj Tan(Adj a) => Record(Math.Tan(a.P), r => new Op.Tan(a, r));
            public static Adj Sqrt(Adj a) => Record(Math.Sqrt(a.P), r => new Op.Sqrt(a, r));
            public static Adj Sinh(Adj a) => Record(Math.Sinh(a.P), r => new Op.Sinh(a, r));
            public static Adj Cosh(Adj a) => Record(Math.Cosh(a.P), r => new Op.Cosh(a, r));
            public static Adj Tanh(Adj a) => Record(Math.Tanh(a.P), r => new Op.Tanh(a, r));
            public static Adj Asin(Adj a) => Record(Math.Asin(a.P), r => new Op.Asin(a, r));
            public static Adj Acos(Adj a) => Record(Math.Acos(a.P), r => new Op.Acos(a, r));
            public static Adj Atan(Adj a) => Record(Math.Atan(a.P), r => new Op.Atan(a, r));
            public static Adj Abs(Adj a) => Record(Math.Abs(a.P), r => new Op.Abs(a, r));
            /// <summary>
            /// These are recorded like any other op, so the trace holds every step even where the
            /// local derivative is zero.
            /// </summary>
            public static Adj Floor(Adj a) => Record(Math.Floor(a.P), r => new Op.Floor(a, r));
            public static Adj Ceiling(Adj a) => Record(Math.Ceiling(a.P), r => new Op.Ceil(a, r));
            public static Adj Round(Adj a) => Record(Math.Round(a.P), r => new Op.Round(a, r));
        }

        /// <summary>
        /// Pops every op off the trace and adds the adjoint of its result, times the local
        /// derivative, into the adjoint of each operand. Floor, Ceil and Round are flat and add
        /// nothing.
        /// </summary>
        private static void ReverseSweep()
        {
            // Popping drains the stack, so Trace is empty afterwards. Each op was pushed after the
            // ops that made its operands, so the op that produced an Adj is popped only after
            // every op that used it. By then that Adj's adjoint is complete and can be passed on.
            while (Trace.Count > 0)
            {
                switch (Trace.Pop())
                {
                // Worked case, f(x, y) = x*y + x at (2, 3). Add pops first and gives both x and
                // the product an adjoint of 1. Mul then adds 1*3 to x and 1*2 to y, giving the
                // gradient (4, 2).
                case Op.Add o: o.item1.A += o.item3.A; o.item2.A += o.item3.A; break;
                case Op.AddCons o: o.item1.A += o.item2.A; break;
                case Op.Sub o: o.item1.A += o.item3.A; o.item2.A -= o.item3.A; break;
                case Op.SubAdjCons o: o.item1.A += o.item2.A; break;
                case Op.SubConsAdj o: o.item1.A -= o.item2.A; break;
                // Each operand receives the result's adjoint times the other operand's primal.
                case Op.Mul o: o.item1.A += o.item3.A * o.item2.P; o.item2.A += o.item3.A * o.item1.P; break;
                case Op.MulCons o: o.item1.A += o.item3.A * o.item2; break;
                // The b term uses the result's primal, since d(a/b)/db = -a/b² = -r/b. With a = 6,
                // b = 2 and r = 3, a gets 1/2 and b gets -3/2 per unit of r's adjoint.
                case Op.Div o: o.item1.A += o.item3.A / o.item2.P; o.item2.A -= o.item3.A * o.item3.P / o.item2.P; break;
                case Op.DivAdjCons o: o.item1.A += o.item3.A / o.item2; break;
                case Op.DivConsAdj o: o.item2.A -= o.item3.A * o.item3.P / o.item2.P; break;
                case Op.Pow o:
                    // d/da of a^b is b·a^(b-1), and d/db is a^b·ln a, taken from the result's
                    // primal. A base that is not positive makes the log factor non-finite, and
                    // that value goes into b's adjoint.
                    o.item1.A += o.item3.A * o.item2.P * Math.Pow(o.item1.P, o.item2.P - 1);
                    o.item2.A += o.item3.A * o.item3.P * Math.Log(o.item1.P);
                    break;
                case Op.PowAdjCons o: o.item1.A += o.item3.A * o.item2 * Math.Pow(o.item1.P, o.item2 - 1); break;
                case Op.PowConsAdj o: o.item2.A += o.item3.A * o.item3.P * Math.Log(o.item1); break;
                case Op.Atan2 o:
                {
                    // The shared denominator d = a² + b² gives b/d as the partial for a and -a/d
                    // for b. When both operands are 0 this is 0/0.
                    double d = o.item1.P * o.item1.P + o.item2.P * o.item2.P;
                    o.item1.A += o.item3.A * o.item2.P / d;
                    o.item2.A -= o.item3.A * o.item1.P / d;
                    break;
                }
                case Op.Atan2AdjCons o: o.item1.A += o.item3.A * o.item2 / (o.item1.P * o.item1.P + o.item2 * o.item2); break;
                case Op.Atan2ConsAdj o: o.item2.A -= o.item3.A * o.item1 / (o.item1 * o.item1 + o.item2.P * o.item2.P); break;
                case Op.Log o: o.item1.A += o.item2.A / o.item1.P; break;
                case Op.Log10 o: o.item1.A += o.item2.A / (o.item1.P * Math.Log(10.0)); break;
                // Exp, Tan, Tanh and Sqrt reuse the result's primal: e^x, 1 + tan², 1 - tanh² and
                // 1/(2√x).
                case Op.Exp o: o.item1.A += o.item2.A * o.item2.P; break;
                case Op.Sin o: o.item1.A += o.item2.A * Math.Cos(o.item1.P); break;
                case Op.Cos o: o.item1.A -= o.item2.A * Math.Sin(o.item1.P); break;
                case Op.Tan o: o.item1.A += o.item2.A * (1.0 + o.item2.P * o.item2.P); break;
                case Op.Neg o: o.item1.A -= o.item2.A; break;
                case Op.Sqrt o: o.item1.A += o.item2.A / (2.0 * o.item2.P); break;
                case Op.Sinh o: o.item1.A += o.item2.A * Math.Cosh(o.item1.P); break;
                case Op.Cosh o: o.item1.A += o.item2.A * Math.Sinh(o.item1.P); break;
                case Op.Tanh o: o.item1.A += o.item2.A * (1.0 - o.item2.P * o.item2.P); break;
                case Op.Asin o: o.item1.A += o.item2.A / Math.Sqrt(1.0 - o.item1.P * o.item1.P); break;
                case Op.Acos o: o.item1.A -= o.item2.A / Math.Sqrt(1.0 - o.item1.P * o.item1.P); break;
                case Op.Atan o: o.item1.A += o.item2.A / (1.0 + o.item1.P * o.item1.P); break;
                // Math.Sign is 0 at 0, so a zero operand gets nothing back. The switch has no
                // default, so any case not listed is popped without any effect.
                case Op.Abs o: o.item1.A += o.item2.A * Math.Sign(o.item1.P); break;
                }
            }
        }

        /// <summary>
        /// The derivative of f at x, by reverse mode.
        /// </summary>
        public static double diff(FSharpFunc<Adj, Adj> f, double x)
        {
            // Wraps f as a one-input function that reads the first array element, so the
            // derivative is the only entry of the gradient.
            return grad(FSharpFunc<Adj[], Adj>.FromConverter(v => f.Invoke(v[0])), new[] { x })[0];
        }

        /// <summary>
        /// The gradient of f at x, by reverse mode: records f on a cleared trace, seeds the
        /// result's adjoint with 1 and sweeps the trace back to the inputs.
        /// </summary>
        public static double[] grad(FSharpFunc<Adj[], Adj> f, double[] x)
        {
            // Clearing first ensures that only the ops recorded by this call of f are swept.
            Trace.Clear();
            // Fresh inputs are built on every call, so their adjoints start at 0.
            Adj[] inputs = Array.ConvertAll(x, p => new Adj(p));
            // If f returns one of its inputs unchanged, nothing is recorded. That input's entry is
            // then 1 and every other entry stays 0.
            f.Invoke(inputs).A = 1.0;
            ReverseSweep();
            // The adjoints come back in the same order as x.
            return Array.ConvertAll(inputs, a => a.A);
        }
    }
}
