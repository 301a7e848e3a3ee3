namespace DiffSharp.AD
{
    using System.Collections;
    using Microsoft.FSharp.Core;
    using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

    public static partial class Reverse
    {
        /// <summary>
        /// Hashes a recorded operation so that two records with the same tag and equal operands
        /// give the same code. Each tag starts from its own seed, which is the tag number, and then
        /// folds in its fields. The comparer is passed to every operand hash, so Adj operands are
        /// hashed through the same comparer as the outer call. The unit parameter is not read.
        /// </summary>
        internal static int GetOpHashCode(IEqualityComparer comp, Reverse.Op @this, Unit unitVar)
        {
            int num = 0;
            switch (@this.Tag)
            {
            case 0:
            // Tag 0 and any tag not listed below both take the Add branch. The cast then requires
            // the value to really be an Add.
            default:
                Op.Add add = (Op.Add) @this;
                // The seed is the tag number. Because of this, Add, Sub, Mul and Div differ from
                // each other even when their three operands hash alike.
                num = 0;
                // Each step folds one operand into the running value: the old value is shifted
                // left by 6 and right by 2, the operand's hash is added, and the fixed constant is
                // added. With num = 0 the shifts give 0, so after this line num is the constant
                // plus the hash of item3. Int arithmetic here is unchecked, so sums wrap around
                // instead of throwing. Because the shift right is arithmetic, a negative running
                // value keeps its sign bit.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, add.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, add.item2) + ((num << 6) + (num >> 2)));
                // Operands are folded from the last field to the first, so item1 has the most
                // direct effect on the result. Hashes stay consistent only while this order is
                // kept; swapping two lines changes every hash this case produces.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, add.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 1:
                Op.AddCons cons = (Op.AddCons) @this;
                // Starting from seed 1, the shifts give (1 << 6) + (1 >> 2) = 64 + 0 = 64. So
                // after this line num is the constant plus the hash of item2 plus 64.
                num = 1;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons.item2) + ((num << 6) + (num >> 2)));
                // The two-field cases fold only item2 and item1. No slot is filled with zero, so a
                // two-field record never hashes like a three-field one by construction; only the
                // tag seed and the values decide.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 2:
                Op.Sub sub = (Op.Sub) @this;
                num = 2;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sub.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sub.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sub.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 3:
                Op.SubAdjCons cons2 = (Op.SubAdjCons) @this;
                num = 3;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons2.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons2.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 4:
                Op.SubConsAdj cons3 = (Op.SubConsAdj) @this;
                num = 4;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons3.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons3.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 5:
                Op.Mul mul = (Op.Mul) @this;
                num = 5;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mul.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mul.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mul.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 6:
                Op.MulCons cons4 = (Op.MulCons) @this;
                num = 6;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons4.item3) + ((num << 6) + (num >> 2)));
                // The constant operand is a double, so it is hashed through the comparer as a
                // double rather than as an Adj. A record with a constant operand and one with an
                // adjoint operand in the same place therefore hash each value differently.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons4.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons4.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 7:
                Op.Div div = (Op.Div) @this;
                num = 7;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, div.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, div.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, div.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 8:
                Op.DivAdjCons cons5 = (Op.DivAdjCons) @this;
                num = 8;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons5.item3) + ((num << 6) + (num >> 2)));
                // The double sits in the middle field for the adjoint-then-constant forms,
                // matching the MulCons layout. The field position of each type must match the Op
                // case definition for the casts and reads to compile.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons5.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons5.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 9:
                Op.DivConsAdj cons6 = (Op.DivConsAdj) @this;
                num = 9;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons6.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons6.item2) + ((num << 6) + (num >> 2)));
                // In the constant-then-adjoint forms the double is item1, the field folded last.
                // This is the reverse of the adjoint-then-constant forms, so mirrored operations
                // fold their values in a different order.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons6.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 10:
                Op.Pow pow = (Op.Pow) @this;
                num = 10;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, pow.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, pow.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, pow.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 11:
                Op.PowAdjCons cons7 = (Op.PowAdjCons) @this;
                num = 11;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons7.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons7.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons7.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 12:
                Op.PowConsAdj cons8 = (Op.PowConsAdj) @this;
                num = 12;
                // PowConsAdj follows the same layout as DivConsAdj: two Adj fields first, then the
                // double as item1.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons8.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons8.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons8.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 13:
                Op.Atan2 atan = (Op.Atan2) @this;
                num = 13;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 14:
                Op.Atan2AdjCons cons9 = (Op.Atan2AdjCons) @this;
                num = 14;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons9.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons9.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons9.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 15:
                Op.Atan2ConsAdj cons10 = (Op.Atan2ConsAdj) @this;
                num = 15;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons10.item3) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cons10.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, cons10.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 16:
                Op.Log log = (Op.Log) @this;
                num = 16;
                // The unary operations carry two Adj fields and fold item2 before item1, the same
                // pattern used by the two-field constant cases.
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 17:
                Op.Log10 log2 = (Op.Log10) @this;
                // Hex seeds such as 0x11 equal the tag number, here 17. Seeds and tags stay equal
                // across every case.
                num = 0x11;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log2.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log2.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 18:
                Op.Exp exp = (Op.Exp) @this;
                num = 0x12;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, exp.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, exp.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 19:
                Op.Sin sin = (Op.Sin) @this;
                num = 0x13;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sin.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sin.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 20:
                Op.Cos cos = (Op.Cos) @this;
                num = 20;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cos.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cos.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 21:
                Op.Tan tan = (Op.Tan) @this;
                num = 0x15;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tan.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tan.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 22:
                Op.Neg neg = (Op.Neg) @this;
                num = 0x16;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, neg.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, neg.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 23:
                Op.Sqrt sqrt = (Op.Sqrt) @this;
                num = 0x17;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sqrt.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sqrt.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 24:
                Op.Sinh sinh = (Op.Sinh) @this;
                num = 0x18;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sinh.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sinh.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 25:
                Op.Cosh cosh = (Op.Cosh) @this;
                num = 0x19;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cosh.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cosh.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 26:
                Op.Tanh tanh = (Op.Tanh) @this;
                num = 0x1a;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tanh.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tanh.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 27:
                Op.Asin asin = (Op.Asin) @this;
                num = 0x1b;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, asin.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, asin.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 28:
                Op.Acos acos = (Op.Acos) @this;
                num = 0x1c;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, acos.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, acos.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 29:
                Op.Atan atan2 = (Op.Atan) @this;
                num = 0x1d;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 30:
                Op.Abs abs = (Op.Abs) @this;
                num = 30;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, abs.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, abs.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 31:
                Op.Floor floor = (Op.Floor) @this;
                num = 0x1f;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, floor.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, floor.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 32:
                Op.Ceil ceil = (Op.Ceil) @this;
                num = 0x20;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, ceil.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, ceil.item1) + ((num << 6) + (num >> 2)));
                return num;
            case 33:
                Op.Round round = (Op.Round) @this;
                num = 0x21;
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, round.item2) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, round.item1) + ((num << 6) + (num >> 2)));
                // Every named case returns from inside the switch, so control never leaves it
                // without a value.
                return num;
            }
        }
    }
}
