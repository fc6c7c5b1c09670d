using System;
using Mercury;
using Mercury.Interpreting;
using WebChemistry.MotiveQuery.Core;
using Microsoft.FSharp.Core;

namespace MQNLParser
{
    public static class Context
    {
        /// <summary>
        /// Interpreter state for a single run. It is marked Serializable so that the whole context,
        /// including the symbol counter, can be copied along with the interpreter state.
        /// </summary>
        [Serializable]
        public class BinderContext<T> : InterpreterContext<T> where T : class
        {
            internal int symbolCnt;
            public int SymbolCnt
            {
                get{
                    return this.symbolCnt;
                }
                set{
                    this.symbolCnt = value;
                }
            }

            internal QueryBuilderSymbol symbol;
            public QueryBuilderSymbol Symbol
            {
                get{
                    return this.symbol;
                }
                set{
                    this.symbol = value;
                }
            }

            internal Microsoft.FSharp.Collections.FSharpList<QueryBuilderSymbol> symbols = Microsoft.FSharp.Collections.FSharpList<QueryBuilderSymbol>.Empty;

            internal int intA;
            public int IntA
            {
                get{
                    return this.intA;
                }
                set{
                    this.intA = value;
                }
            }

            internal int intB;
            public int IntB
            {
                get{
                    return this.intB;
                }
                set{
                    this.intB = value;
                }
            }

            /// <summary>
            /// Pushes a new symbol, which becomes the current one, whose name is unique within this
            /// context. With SymbolCnt at 0, successive calls produce "m0", then "m1", and so on.
            /// </summary>
            public void PushSymbol()
            {
                this.Symbol = new QueryBuilderSymbol();
                this.Symbol.Name = "m" + this.SymbolCnt.ToString();
                this.symbols = Microsoft.FSharp.Collections.FSharpList<QueryBuilderSymbol>.Cons(this.Symbol, this.symbols);
                // The counter is incremented only after the name has been taken from it, so the
                // first symbol gets the counter's starting value.
                this.SymbolCnt = this.SymbolCnt + 1;
            }

            /// <summary>
            /// Pops the most recently pushed symbol; the symbol pushed before it becomes the
            /// current one again. Throws when no symbol is pushed.
            /// </summary>
            public QueryBuilderSymbol PopSymbol()
            {
                QueryBuilderSymbol top = this.symbols.Head;
                this.symbols = this.symbols.Tail;
                this.Symbol = this.symbols.IsEmpty ? null : this.symbols.Head;
                return top;
            }
        }
    }
}
