/*
 * Computes a structural hash code for a value of the Op union from its case tag and its fields.
 * The method switches on the tag, casts to the matching case class, seeds a running value with the
 * tag number, and folds in one field hash at a time, last field first, using a shift-and-add step
 * with a fixed constant. Each field hash comes from the F# generic hashing helper with the
 * caller's comparer, so nested Adj values are hashed through that same comparer. No state is kept
 * between calls, so the result depends only on the tag, the field values and the comparer.
 */
namespace DiffSharp.AD
{
    using System.Collections;
    using Microsoft.FSharp.Core;
    using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

    public static partial class Reverse
    {
        internal static int GetOpHashCode(IEqualityComparer comp, Op @this, Unit unitVar)
        {
            // Holds the running value. Each branch assigns it before use and returns it once all
            // of that case's fields are folded in.
            int hash;
            // Tags run from 0 to 33 here. Each tag selects the case class to cast to and sets the
            // seed for the fold.
            switch (@this.Tag)
            {
            case 0:
            // Tag 0 shares this branch with any tag that has no case below, and either way the
            // value is cast to Op.Add.
            default:
                Op.Add add = (Op.Add) @this;
                hash = 0;
                // Each step folds one operand into the running value: the old value is shifted
                // left by 6 and right by 2, the operand's hash is added, and the fixed constant is
                // added. With hash = 0 the shifts give 0, so after this line hash is the constant
                // plus the hash of item3. Int arithmetic here is unchecked, so sums wrap around
                // instead of throwing. Because the shift right is arithmetic, a negative running
                // value keeps its sign bit.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, add.item3) + ((hash << 6) + (hash >> 2)));
                // The second fold step now shifts a nonzero running value, so the hash of item3 is
                // mixed into higher bits before the hash of item2 is added. Because of this,
                // swapping item2 and item3 usually gives a different result.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, add.item2) + ((hash << 6) + (hash >> 2)));
                // item1 is folded last and so is shifted least. The fold order, item3 then item2
                // then item1, must be kept for the results to stay the same.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, add.item1) + ((hash << 6) + (hash >> 2)));
                // Each branch returns directly, so no branch falls through into the next case.
                return hash;
            case 1:
                Op.AddCons addCons = (Op.AddCons) @this;
                // Starting from seed 1, the shifts give (1 << 6) + (1 >> 2) = 64 + 0 = 64. So
                // after this line hash is the constant plus the hash of item2 plus 64.
                hash = 1;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, addCons.item2) + ((hash << 6) + (hash >> 2)));
                // AddCons has two fields, so the fold runs only twice, item2 then item1, with the
                // seed-1 shift value from the step above.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, addCons.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 2:
                Op.Sub sub = (Op.Sub) @this;
                // With seed 2 the first shift gives (2 << 6) + (2 >> 2) = 128 + 0 = 128, which is
                // added before the hash of item3.
                hash = 2;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sub.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sub.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sub.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 3:
                Op.SubAdjCons subAdjCons = (Op.SubAdjCons) @this;
                // With seed 3 the first shift gives 192 + 0 = 192. SubAdjCons and SubConsAdj both
                // fold two Adj fields, so only their seeds 3 and 4 keep equal fields from giving
                // equal hashes.
                hash = 3;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, subAdjCons.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, subAdjCons.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 4:
                Op.SubConsAdj subConsAdj = (Op.SubConsAdj) @this;
                hash = 4;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, subConsAdj.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, subConsAdj.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 5:
                Op.Mul mul = (Op.Mul) @this;
                // Seed 5 gives a first shift of (5 << 6) + (5 >> 2) = 320 + 1 = 321.
                hash = 5;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mul.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mul.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mul.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 6:
                Op.MulCons mulCons = (Op.MulCons) @this;
                hash = 6;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mulCons.item3) + ((hash << 6) + (hash >> 2)));
                // In MulCons the middle field is a double, so the generic helper is used with type
                // argument double and the comparer is passed on as for the Adj fields.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, mulCons.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, mulCons.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 7:
                Op.Div div = (Op.Div) @this;
                hash = 7;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, div.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, div.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, div.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 8:
                Op.DivAdjCons divAdjCons = (Op.DivAdjCons) @this;
                hash = 8;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, divAdjCons.item3) + ((hash << 6) + (hash >> 2)));
                // DivAdjCons also keeps its double in item2. In the ConsAdj cases below, the
                // double sits in item1.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, divAdjCons.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, divAdjCons.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 9:
                Op.DivConsAdj divConsAdj = (Op.DivConsAdj) @this;
                hash = 9;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, divConsAdj.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, divConsAdj.item2) + ((hash << 6) + (hash >> 2)));
                // In DivConsAdj the double is item1, so it is folded last, after the two Adj
                // fields.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, divConsAdj.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 10:
                Op.Pow pow = (Op.Pow) @this;
                // Seed 10 gives a first shift of 640 + 2 = 642. Pow, PowAdjCons and PowConsAdj
                // each fold three fields, and their seeds 10, 11 and 12 differ.
                hash = 10;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, pow.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, pow.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, pow.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 11:
                Op.PowAdjCons powAdjCons = (Op.PowAdjCons) @this;
                hash = 11;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, powAdjCons.item3) + ((hash << 6) + (hash >> 2)));
                // PowAdjCons keeps its double in item2, matching the layout of MulCons and
                // DivAdjCons.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, powAdjCons.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, powAdjCons.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 12:
                Op.PowConsAdj powConsAdj = (Op.PowConsAdj) @this;
                hash = 12;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, powConsAdj.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, powConsAdj.item2) + ((hash << 6) + (hash >> 2)));
                // PowConsAdj keeps its double in item1, matching DivConsAdj and Atan2ConsAdj.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, powConsAdj.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 13:
                Op.Atan2 atan2 = (Op.Atan2) @this;
                // Seed 13 gives a first shift of 832 + 3 = 835 for Atan2, which folds three Adj
                // fields.
                hash = 13;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 14:
                Op.Atan2AdjCons atan2AdjCons = (Op.Atan2AdjCons) @this;
                hash = 14;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2AdjCons.item3) + ((hash << 6) + (hash >> 2)));
                // Atan2AdjCons folds a double in the middle position, the same way as the other
                // AdjCons cases.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, atan2AdjCons.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2AdjCons.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 15:
                Op.Atan2ConsAdj atan2ConsAdj = (Op.Atan2ConsAdj) @this;
                hash = 15;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2ConsAdj.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan2ConsAdj.item2) + ((hash << 6) + (hash >> 2)));
                // In Atan2ConsAdj the double is item1, so it goes through the last fold step.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<double>(comp, atan2ConsAdj.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 16:
                Op.Log log = (Op.Log) @this;
                hash = 16;
                // Starting from tag 16, the cases up to 33 each have two Adj fields folded as
                // item2 then item1. With seed 16 the first shift gives 1024 + 4 = 1028.
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 17:
                Op.Log10 log10 = (Op.Log10) @this;
                // The seed equals the tag number, here 17, as in every case.
                hash = 17;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log10.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, log10.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 18:
                Op.Exp exp = (Op.Exp) @this;
                // Seed 18 gives a first shift of 1152 + 4 = 1156. Log, Log10, Exp and the cases
                // that follow have the same field layout, so only the seed tells them apart when
                // their fields hash alike.
                hash = 18;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, exp.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, exp.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 19:
                Op.Sin sin = (Op.Sin) @this;
                hash = 19;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sin.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sin.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 20:
                Op.Cos cos = (Op.Cos) @this;
                // Seed 20 gives a first shift of 1280 + 5 = 1285.
                hash = 20;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cos.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cos.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 21:
                Op.Tan tan = (Op.Tan) @this;
                hash = 21;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tan.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tan.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 22:
                Op.Neg neg = (Op.Neg) @this;
                // Seed 22 gives a first shift of 1408 + 5 = 1413 before the hash of item2 is
                // added.
                hash = 22;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, neg.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, neg.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 23:
                Op.Sqrt sqrt = (Op.Sqrt) @this;
                hash = 23;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sqrt.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sqrt.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 24:
                Op.Sinh sinh = (Op.Sinh) @this;
                // Seed 24 gives a first shift of 1536 + 6 = 1542.
                hash = 24;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sinh.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, sinh.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 25:
                Op.Cosh cosh = (Op.Cosh) @this;
                hash = 25;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cosh.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, cosh.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 26:
                Op.Tanh tanh = (Op.Tanh) @this;
                // Seed 26 gives a first shift of 1664 + 6 = 1670.
                hash = 26;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tanh.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, tanh.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 27:
                Op.Asin asin = (Op.Asin) @this;
                hash = 27;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, asin.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, asin.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 28:
                Op.Acos acos = (Op.Acos) @this;
                // Seed 28 gives a first shift of 1792 + 7 = 1799.
                hash = 28;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, acos.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, acos.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 29:
                Op.Atan atan = (Op.Atan) @this;
                hash = 29;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, atan.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 30:
                Op.Abs abs = (Op.Abs) @this;
                // Seed 30 gives a first shift of 1920 + 7 = 1927.
                hash = 30;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, abs.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, abs.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 31:
                Op.Floor floor = (Op.Floor) @this;
                // Seed 31 gives a first shift of 1984 + 7 = 1991.
                hash = 31;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, floor.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, floor.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 32:
                Op.Ceil ceil = (Op.Ceil) @this;
                hash = 32;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, ceil.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, ceil.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            case 33:
                Op.Round round = (Op.Round) @this;
                // Seed 33 is the highest tag handled, and its first shift gives 2112 + 8 = 2120.
                hash = 33;
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, round.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (GenericHashWithComparerIntrinsic<Adj>(comp, round.item1) + ((hash << 6) + (hash >> 2)));
                // The two-field fold ends here the same way as in every two-field case above.
                return hash;
            }
        }
    }
}
