open DiffSharp.AD
open DiffSharp.Symbolic

printfn "Reverse.diff (sin x * x + exp x) at 1.3: %g" (Reverse.diff((fun x -> sin x * x + exp x), 1.3))
printfn "Reverse.grad (x0 * x1 + atan2 x0 x2) at [0.7; 1.9; 2.3]: %A" (Reverse.grad((fun v -> v.[0] * v.[1] + atan2 v.[0] v.[2]), [| 0.7; 1.9; 2.3 |]))
Reverse.Trace.Clear()
let x = Reverse.Adj(2.0)
sin x * x + x * x |> ignore
let ops = List.ofSeq Reverse.Trace
printfn "ops recorded by sin x * x + x * x: %d, distinct: %d, tags in order: %A" ops.Length (Set.ofList ops).Count (ops |> List.sort |> List.map (fun op -> op.Tag))
printfn "Float64.diff (sin x * x) at 1.3: %g" (Float64.diff(<@ fun x -> sin x * x @>, 1.3))
printfn "Float64.grad (x * sin y) at [1; 2]: %A" (Float64.grad(<@ fun (x: float) (y: float) -> x * sin y @>, [| 1.0; 2.0 |]))
printfn "Float32.diff (sin x * x) at 1.3: %g" (Float32.diff(<@ fun x -> sin x * x @>, 1.3f))
printfn "Float32.grad (x * sin y) at [1; 2]: %A" (Float32.grad(<@ fun (x: float32) (y: float32) -> x * sin y @>, [| 1.0f; 2.0f |]))
