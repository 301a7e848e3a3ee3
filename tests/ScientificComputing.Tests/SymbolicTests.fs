module ScientificComputing.Tests.SymbolicTests

open Xunit
open Microsoft.FSharp.Quotations
open DiffSharp.Symbolic

let close (tolerance: float) (expected: float) (actual: float) =
    Assert.True(abs (expected - actual) <= tolerance * max 1.0 (abs expected), sprintf "expected %g, got %g" expected actual)

[<Fact>]
let ``Float64 diff and grad`` () =
    close 1e-12 (sin 2.0 + 2.0 * cos 2.0) (Float64.diff(<@ fun x -> sin x * x @>, 2.0))
    Array.iter2 (close 1e-12) [| sin 2.0; cos 2.0 |] (Float64.grad(<@ fun (x: float) (y: float) -> x * sin y @>, [| 1.0; 2.0 |]))

[<Fact>]
let ``Float32 diff and grad`` () =
    let d = Float32.diff(<@ fun x -> sin x * x + sqrt x - abs x @>, 2.0f)
    close 1e-6 (sin 2.0 + 2.0 * cos 2.0 + 0.5 / sqrt 2.0 - 1.0) (float d)
    Array.iter2 (fun e (a: float32) -> close 1e-6 e (float a)) [| sin 2.0; cos 2.0 |] (Float32.grad(<@ fun (x: float32) (y: float32) -> x * sin y @>, [| 1.0f; 2.0f |]))

[<Fact>]
let ``each rule of diffExpr gives the right derivative`` () =
    let x = 0.5
    let cases : (Expr<float -> float> * float * float) list =
        [ <@ fun x -> 3.0 @>, x, 0.0
          <@ fun x -> x + x * x @>, x, 1.0 + 2.0 * x
          <@ fun x -> x - x * x @>, x, 1.0 - 2.0 * x
          <@ fun x -> x * sin x @>, x, sin x + x * cos x
          <@ fun x -> x / (x + 1.0) @>, x, 1.0 / ((x + 1.0) * (x + 1.0))
          <@ fun x -> x ** 3.0 @>, -2.0, 12.0
          <@ fun x -> x ** x @>, 1.5, 1.5 ** 1.5 * (log 1.5 + 1.0)
          <@ fun x -> atan2 (x * x) x @>, x, (x * 2.0 * x - x * x) / (x ** 4.0 + x * x)
          <@ fun x -> -(x * x) @>, x, -2.0 * x
          <@ fun x -> log (x * x) @>, x, 2.0 / x
          <@ fun x -> log10 x @>, x, 1.0 / (x * log 10.0)
          <@ fun x -> exp (x * x) @>, x, 2.0 * x * exp (x * x)
          <@ fun x -> cos x @>, x, -(sin x)
          <@ fun x -> tan x @>, x, 1.0 / (cos x * cos x)
          <@ fun x -> sqrt x @>, x, 0.5 / sqrt x
          <@ fun x -> sinh x + cosh x @>, x, cosh x + sinh x
          <@ fun x -> tanh x @>, x, 1.0 / (cosh x * cosh x)
          <@ fun x -> asin x - acos x @>, x, 2.0 / sqrt (1.0 - x * x)
          <@ fun x -> atan x @>, x, 1.0 / (1.0 + x * x)
          <@ fun x -> abs x @>, -x, -1.0
          <@ fun x -> floor x + ceil x + round x @>, x, 0.0
          <@ fun x -> let y = x * x in sin y @>, x, 2.0 * x * cos (x * x)
          <@ fun x -> id (sin x) @>, x, cos x ]
    for f, at, expected in cases do
        close 1e-12 expected (Float64.diff(f, at))
    Array.iter2 (close 0.0) [| 0.0; 1.0 |] (Float64.grad(<@ fun (x: float) (y: float) -> y @>, [| 1.0; 2.0 |]))
