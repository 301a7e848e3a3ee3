module ScientificComputing.Tests.ReverseTests

open System
open System.Collections.Generic
open Xunit
open DiffSharp.AD

let close (expected: float) (actual: float) =
    Assert.True(abs (expected - actual) <= 1e-12 * max 1.0 (abs expected), sprintf "expected %g, got %g" expected actual)

/// The only class that records on the trace, so that no two tests share it at once.
type ReverseTests() =

    [<Fact>]
    member _.``diff gives the derivative of a lambda`` () =
        close (sin 2.0 + 2.0 * cos 2.0) (Reverse.diff((fun x -> sin x * x), 2.0))

    [<Fact>]
    member _.``grad gives every partial`` () =
        let g = Reverse.grad((fun v -> v.[0] * v.[1] + atan2 v.[0] v.[2]), [| 0.7; 1.9; 2.3 |])
        let n = 0.7 * 0.7 + 2.3 * 2.3
        Array.iter2 close [| 1.9 + 2.3 / n; 0.7; -0.7 / n |] g

    [<Fact>]
    member _.``each op records its case and propagates its adjoint`` () =
        let a, b, u = [| 1.5; 2.5 |], [| 1.5 |], [| 0.5 |]
        let cases : (Func<Reverse.Adj[], Reverse.Adj> * float[] * float[]) list =
            [ Func<_, _>(fun v -> v.[0] + v.[1]), a, [| 1.0; 1.0 |]
              Func<_, _>(fun v -> 2.0 + v.[0]), b, [| 1.0 |]
              Func<_, _>(fun v -> v.[0] - v.[1]), a, [| 1.0; -1.0 |]
              Func<_, _>(fun v -> v.[0] - 2.0), b, [| 1.0 |]
              Func<_, _>(fun v -> 2.0 - v.[0]), b, [| -1.0 |]
              Func<_, _>(fun v -> v.[0] * v.[1]), a, [| 2.5; 1.5 |]
              Func<_, _>(fun v -> 3.0 * v.[0]), b, [| 3.0 |]
              Func<_, _>(fun v -> v.[0] / v.[1]), a, [| 1.0 / 2.5; -1.5 / 6.25 |]
              Func<_, _>(fun v -> v.[0] / 4.0), b, [| 0.25 |]
              Func<_, _>(fun v -> 3.0 / v.[0]), b, [| -3.0 / 2.25 |]
              Func<_, _>(fun v -> v.[0] ** v.[1]), a, [| 2.5 * 1.5 ** 1.5; 1.5 ** 2.5 * log 1.5 |]
              Func<_, _>(fun v -> v.[0] ** 3.0), b, [| 3.0 * 2.25 |]
              Func<_, _>(fun v -> Reverse.Adj.Pow(2.0, v.[0])), b, [| 2.0 ** 1.5 * log 2.0 |]
              Func<_, _>(fun v -> atan2 v.[0] v.[1]), a, [| 2.5 / 8.5; -1.5 / 8.5 |]
              Func<_, _>(fun v -> Reverse.Adj.Atan2(v.[0], 2.0)), b, [| 2.0 / 6.25 |]
              Func<_, _>(fun v -> Reverse.Adj.Atan2(2.0, v.[0])), b, [| -2.0 / 6.25 |]
              Func<_, _>(fun v -> log v.[0]), u, [| 2.0 |]
              Func<_, _>(fun v -> log10 v.[0]), u, [| 2.0 / log 10.0 |]
              Func<_, _>(fun v -> exp v.[0]), u, [| exp 0.5 |]
              Func<_, _>(fun v -> sin v.[0]), u, [| cos 0.5 |]
              Func<_, _>(fun v -> cos v.[0]), u, [| -(sin 0.5) |]
              Func<_, _>(fun v -> tan v.[0]), u, [| 1.0 / (cos 0.5 * cos 0.5) |]
              Func<_, _>(fun v -> -v.[0]), u, [| -1.0 |]
              Func<_, _>(fun v -> sqrt v.[0]), u, [| 0.5 / sqrt 0.5 |]
              Func<_, _>(fun v -> sinh v.[0]), u, [| cosh 0.5 |]
              Func<_, _>(fun v -> cosh v.[0]), u, [| sinh 0.5 |]
              Func<_, _>(fun v -> tanh v.[0]), u, [| 1.0 / (cosh 0.5 * cosh 0.5) |]
              Func<_, _>(fun v -> asin v.[0]), u, [| 1.0 / sqrt 0.75 |]
              Func<_, _>(fun v -> acos v.[0]), u, [| -1.0 / sqrt 0.75 |]
              Func<_, _>(fun v -> atan v.[0]), u, [| 0.8 |]
              Func<_, _>(fun v -> abs v.[0]), [| -0.5 |], [| -1.0 |]
              Func<_, _>(fun v -> floor v.[0]), u, [| 0.0 |]
              Func<_, _>(fun v -> ceil v.[0]), u, [| 0.0 |]
              Func<_, _>(fun v -> round v.[0]), u, [| 0.0 |] ]
        cases |> List.iteri (fun tag (f, x, expected) ->
            Reverse.Trace.Clear()
            f.Invoke(Array.map (fun p -> Reverse.Adj(p)) x) |> ignore
            Assert.Equal(tag, Reverse.Trace.Peek().Tag)
            Array.iter2 close expected (Reverse.grad((fun v -> f.Invoke v), x)))

    [<Fact>]
    member _.``ops order by tag then field by field, and equal and hash alike`` () =
        Reverse.Trace.Clear()
        let x, y = Reverse.Adj(1.0), Reverse.Adj(2.0)
        let record (f: unit -> Reverse.Adj) = f () |> ignore; Reverse.Trace.Peek()
        let add = record (fun () -> x + y)
        let addSwapped = record (fun () -> y + x)
        let mul = record (fun () -> x * y)
        let addAgain = record (fun () -> x + y)
        // tag first, then item1 before item2
        Assert.True(compare add mul < 0 && add.CompareTo(mul) < 0 && mul.CompareTo(add) > 0)
        Assert.True(compare add addSwapped < 0 && add.CompareTo(addSwapped) < 0)
        // the constant comes first in the ConsAdj forms, although item2 says otherwise
        let small = record (fun () -> 2.0 / Reverse.Adj(0.5))
        let large = record (fun () -> 3.0 / Reverse.Adj(0.1))
        Assert.True(compare small large < 0 && small.CompareTo(large) < 0)
        // a NaN constant ranks below a number and equals another NaN
        let nan1 = record (fun () -> x * nan)
        let nan2 = record (fun () -> x * nan)
        let one = record (fun () -> x * 1.0)
        Assert.True(compare nan1 one < 0 && nan1.CompareTo(one) < 0)
        Assert.Equal(0, compare nan1 nan2)
        Assert.True(nan1.Equals(nan2) && hash nan1 = hash nan2)
        // equal fields: equal, same hash, one member of a set
        let built = Reverse.Op.Add(x, y, Reverse.Adj(3.0))
        Assert.True((add = addAgain) && add.Equals(built) && not (add.Equals(addSwapped)))
        Assert.Equal(hash add, hash built)
        Assert.Equal(add.GetHashCode(), addAgain.GetHashCode())
        Assert.Equal(2, Set.count (Set.ofList [ add; addAgain; built; addSwapped ]))
        Assert.Equal(2, HashSet<Reverse.Op>([ add; addAgain; built; addSwapped ]).Count)
