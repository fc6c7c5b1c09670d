/*
 * Turns spoken English number phrases into values for the Mercury interpreter. NumeralsData<T>
 * looks up the interpreter's Eval, Identity, Add and Mul actions by name, and its static
 * constructor builds the grammar that Rules() returns: signs, units, teens, tens, hundreds,
 * thousands, millions, decimals and fraction words. Actions(f, g) wraps the caller's conversions
 * into pack and unpack actions and returns 55 rewrite rules whose left sides mirror the grammar's
 * symbol sequences. Every rule except the pass-through ones from EvalRule is made by a curried
 * Builder/Applied closure pair ending in IntegralPackRule or RationalPackRule, so its right side
 * sends a computed number through a pack action. UnpackIntegral and UnpackRational read a matched
 * child back as a number by applying Eval to it and then unpacking the result.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MQNLParser
{
    ///<summary>Module implementing numerals using actions.</summary>
    public static class Numerals
    {
        /// <summary>
        /// Builds the parameter that reads a matched child as a plain integer: the child bound to
        /// pattern variable x goes through Eval, and that result becomes the single argument of
        /// iunpack. The name x must equal a Variable name in the same rule's left side, otherwise
        /// nothing is bound to it. ScaleRules, FractionRules and the fixed rules in Actions read
        /// every integral child this way.
        /// </summary>
        internal static Mercury.Interpreting.ActionCall<T> UnpackIntegral<T>(Mercury.Interpreting.InterpreterAction<T> 
            iunpack, string x) where T : class {
            // DeclOp.op_HatBarLess pairs the Eval action with a reference to variable x; its
            // result is itself used as a formal parameter, so the Eval application ends up nested
            // inside the unpack call.
            var s = DeclOp.op_HatBarLess<T>(NumeralsData<T>.ev, 
            new Mercury.Interpreting.VariableParameter(x));
            // A one-element list, because the unpack call receives only the Eval-wrapped child.
            var args = FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(s, FSharpList<Mercury.Interpreting.IFormalParameter>.Empty);
            return new Mercury.Interpreting.ActionCall<T>(iunpack, 
                args);
        }

        /// <summary>
        /// Built the same way as UnpackIntegral, but the caller passes the rational unpack action,
        /// whose conversion yields a double. Actions uses it only for the r part of the 'and' form,
        /// such as the three tenths in one and three tenths.
        /// </summary>
        internal static Mercury.Interpreting.ActionCall<T> UnpackRational<T>(Mercury.Interpreting.InterpreterAction<T> 
            funpack, string x) where T : class {
            var s = DeclOp.op_HatBarLess<T>(NumeralsData<T>.ev, 
            new Mercury.Interpreting.VariableParameter(x));
            var args = FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(s, FSharpList<Mercury.Interpreting.IFormalParameter>.Empty);
            return new Mercury.Interpreting.ActionCall<T>(funpack, 
                args);
        }

        /// <summary>
        /// Starts the integral branch of each integral builder: returns an IntegralPackRule closure
        /// holding the pack action and the pattern s. Applying that closure to a body yields the
        /// finished rule s → ipack(body), so the number computed by the body is converted to T by
        /// the integral pack action.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal static FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> 
            PackIntegralRule<T>(Mercury.Interpreting.InterpreterAction<T> ipack, Mercury.Interpreting.IElement s) where T : class {
            return new IntegralPackRule<T>(ipack, s);
        }

        /// <summary>
        /// Rational counterpart of PackIntegralRule, used by FractionBuilder, RationalBuilder,
        /// DecimalBuilder and CombinedBuilder; the body's result goes through the rational pack
        /// action, whose conversion takes a double.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal static FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> 
            PackRationalRule<T>(Mercury.Interpreting.InterpreterAction<T> fpack, Mercury.Interpreting.IElement s) where T : class {
            return new RationalPackRule<T>(fpack, s);
        }

        /// <summary>
        /// Produces the two rules for one scale word, with i as its multiplier: the first covers a
        /// bare multiple, the second a multiple plus a remainder. Results are packed with ipack and
        /// children are read with iunpack, so both must be the integral pair created in Actions.
        /// The hundreds, thousands and millions calls differ only in ntrm, term and i.
        /// </summary>
        internal static FSharpList<Mercury.Interpreting.RewriteRule<T>> ScaleRules<T>(Mercury.Interpreting.InterpreterAction<T> ipack, Mercury.Interpreting.InterpreterAction<T> iunpack, string ntrm, string term, int i) where T : class {
            // Curried builder: applied first to a pattern and then to a body, it returns a rule
            // whose right side packs the body's integral result.
            var createunit = new ScaleUnitBuilder<T>(ipack);
            // Pattern ntrm(u, term): the first child is bound to u, and the second must be the
            // literal scale word. The name u must match the one UnpackIntegral reads in the next
            // line.
            var lhsunit = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(ntrm)), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("u", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(term)), FSharpList<Mercury.Interpreting.IElement>.Empty)));
            // Right side i * value(u). For three hundred, u yields 3 and i is 100, so Mul(100, 3)
            // gives 300.
            var rhsunit = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(Mercury.Interpreting.ConstantParameter.IntegralParameter(i), FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(UnpackIntegral(iunpack, "u"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty)));
            // InvokeFast applies the builder to the pattern, then the returned closure to the
            // body, in one call, yielding the finished rewrite rule.
            var resunit = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(createunit, lhsunit, rhsunit);

            // A separate builder instance for the sum rule; it packs with the same ipack.
            var createsum = new ScaleSumBuilder<T>(ipack);
            // Pattern ntrm(x, _, y): three children, with the middle one matched by a wildcard and
            // left unbound, so whatever separator sits there takes no part in the arithmetic.
            var lhssum = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(ntrm)), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("x", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), 
                FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Wildcard(), 
                FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("y", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty))));
            // Right side i * value(x) + value(y). With i = 1000, x = 2 and y = 15, the result is
            // Add(Mul(1000, 2), 15) = 2015.
            var rhssum = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.add, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(Mercury.Interpreting.ConstantParameter.IntegralParameter(i), FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(UnpackIntegral(iunpack, "x"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty))
                ), 
                FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(UnpackIntegral(iunpack, "y"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty)));
            var ressum = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(createsum, lhssum, rhssum);

            // Returned in fixed order: the bare-multiple rule first, then the sum rule.
            return FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resunit, FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(ressum, FSharpList<Mercury.Interpreting.RewriteRule<T>>.Empty));
        }

        /// <summary>
        /// Produces the single rule for a fraction noun, where d is the place value. The count is
        /// read as an integer through iunpack, but the product is a double, so the rule packs it
        /// with fpack, the rational pack action.
        /// </summary>
        internal static FSharpList<Mercury.Interpreting.RewriteRule<T>> FractionRules<T>(Mercury.Interpreting.InterpreterAction<T> iunpack, Mercury.Interpreting.InterpreterAction<T> fpack, string ntrm, double d) where T : class {
            var create = new FractionBuilder<T>(fpack);
            // Pattern ntrm(u, v): u is the count, and the second child, the fraction word, is
            // matched by an unnamed Variable that the body never reads.
            var lhs = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(ntrm)), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("u", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable(), FSharpList<Mercury.Interpreting.IElement>.Empty)));
            // Right side d * value(u). For twenty-five hundredths, d is 0.01 and u yields 25, so
            // Mul(0.01, 25) is about 0.25 in double arithmetic.
            var rhs = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(Mercury.Interpreting.ConstantParameter.RealParameter(d), FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(UnpackIntegral(iunpack, "u"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty)));
            var res = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(create, lhs, rhs);

            return FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(res, FSharpList<Mercury.Interpreting.RewriteRule<T>>.Empty);
        }

        /// <summary>
        /// Turns a word list into one rule per entry, each rewriting the node ntrm(word) to that
        /// entry's integer packed with ipack. Words sharing a value, such as one and a, or twelve
        /// and dozen, each get their own rule; an empty list yields no rules.
        /// </summary>
        internal static FSharpList<Mercury.Interpreting.RewriteRule<T>> LexiconRules<T>(Mercury.Interpreting.InterpreterAction<T>
            ipack, string ntrm, FSharpList<System.Tuple<string, int>> lex) where T : class {
            // ListModule.Map keeps the input order, so the rules follow lex entry by entry.
            return Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<string, int>, 
                Mercury.Interpreting.RewriteRule<T>>(new LexiconEntry<T>(ipack, ntrm), lex);
        }

        /// <summary>
        /// Interpreter action for the digits after the word point: it takes that integer and moves
        /// it to the right of the decimal point by dividing by ten raised to its digit count. The
        /// decimal rule in Actions adds the result to the whole part.
        /// </summary>
        internal class RationalAction<T>
            : Mercury.Interpreting.InterpreterAction<T, double>
            where T : class
        {
            public override double Evaluate (Mercury.Interpreting.Argument[] args, Mercury.Interpreting.RecursiveEval<T> eval, Mercury.Interpreting.InterpreterContext<T> context)
            {
                // The first argument is the integer spoken after point, already read through
                // UnpackIntegral in the decimal rule's body.
                var i = (int)args [0].Value;
                // Digit count from Log10. For i = 25, Log10 gives about 1.398; adding 1 gives
                // about 2.398, which the cast truncates to 2. For i = 7 it gives 1.
                var x = (int)(System.Math.Log10 (i) + 1);
                var y = (double)i;
                double z;
                // For any positive i, x is at least 1, so the first branch runs and z is ten
                // raised to the digit count.
                if (x >= 0) {
                z = System.Math.Pow (10, x); 
                } else {
                    z = 1 / System.Math.Pow (10, x);
                }
                // The division puts every digit after the point: 25 / 100 = 0.25 and 7 / 10 = 0.7.
                return y / z;
            }
        }

        /// <summary>
        /// Holds the data shared by all rules for one T: the number-word lists, the grammar, the
        /// pass-through names and the four interpreter actions looked up by name. Static fields are
        /// initialized once for each distinct T.
        /// </summary>
        public static class NumeralsData<T> where T : class
        {
            /// <summary>
            /// Single-digit words with their values; zero is included, and a is valued 1, so a
            /// phrase such as a hundred has 1 as its multiplier.
            /// </summary>
            internal static FSharpList<System.Tuple<string,int>> unitslist
                = FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("zero", 0), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("one", 1), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("a", 1), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("two", 2), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("three", 3), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("four", 4), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("five", 5), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("six", 6), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("seven", 7), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("eight", 8), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("nine", 9), 
                FSharpList<System.Tuple<string, int>>.Empty)))))))))));
            /// <summary>
            /// Values 11 to 19, with dozen also valued 12. Ten is not here; it is in tenslist.
            /// </summary>
            internal static FSharpList<System.Tuple<string,int>> teenslist
                = FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("eleven", 11), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("twelve", 12), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("dozen", 12), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("thirteen", 13), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("fourteen", 14), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("fifteen", 15), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("sixteen", 16), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("seventeen", 17), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("eighteen", 18), 
                FSharpList<System.Tuple<string, int>>.Cons (Tuple.Create ("nineteen", 19), 
                FSharpList<System.Tuple<string, int>>.Empty))))))))));
            /// <summary>
            /// Multiples of ten from 10 to 90. These are the L_Tens words, which the hyphenated
            /// tens rule in Actions combines with a unit word.
            /// </summary>
            internal static FSharpList<System.Tuple<string,int>> tenslist
                = FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("ten", 10), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("twenty", 20), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("thirty", 30), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("forty", 40), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("fifty", 50) ,
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("sixty", 60), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("seventy", 70), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("eighty", 80), 
                FSharpList<System.Tuple<string, int>>.Cons(Tuple.Create ("ninety", 90), 
                FSharpList<System.Tuple<string, int>>.Empty)))))))));
            /// <summary>
            /// Grammar rules, assigned in the static constructor; Rules() returns this list.
            /// </summary>
            internal static FSharpList<Mercury.Syntax.Rule> NumeralsRules;

            /// <summary>
            /// Nonterminals whose value is simply their one child's value; Actions maps EvalRule
            /// over these eight names to make one pass-through rule each.
            /// </summary>
            internal static FSharpList<string> all = FSharpList<string>.Cons("@_Integral", 
                FSharpList<string>.Cons("@_Rational", 
                FSharpList<string>.Cons("@_Tens", 
                FSharpList<string>.Cons("X_Hundreds", 
                FSharpList<string>.Cons("Y_Hundreds", 
                FSharpList<string>.Cons("X_Thousands", 
                FSharpList<string>.Cons("Y_Thousands", 
                FSharpList<string>.Cons("Y_Millions", 
                FSharpList<string>.Empty))))))));

            /// <summary>
            /// Must stay declared before ev, identity, add and mul: static initializers run in
            /// textual order and FindAction reads this list, so moving it below them would leave it
            /// null during those lookups.
            /// </summary>
            internal static System.Collections.Generic.IReadOnlyList<Mercury.Interpreting.InterpreterAction<T>> acts
                = Mercury.Interpreting.BasicActions<T>.GetAllActions();

            /// <summary>
            /// Holds the action FindAction returns for the name Eval; UnpackIntegral,
            /// UnpackRational and every EvalRule right side use it.
            /// </summary>
            internal static Mercury.Interpreting.InterpreterAction<T> ev
                = FindAction("Eval");

            /// <summary>
            /// The Identity action, used where a rule's value is a constant, such as the sign
            /// factors, the unit rule and every lexicon word.
            /// </summary>
            internal static Mercury.Interpreting.InterpreterAction<T> identity
                = FindAction("Identity");

            /// <summary>
            /// The Add action, used by the scale sum, decimal, 'and' and hyphenated tens rules.
            /// </summary>
            internal static Mercury.Interpreting.InterpreterAction<T> add
                = FindAction("Add");

            /// <summary>
            /// The Mul action, used for scale multipliers, fraction place values and applying the
            /// sign.
            /// </summary>
            internal static Mercury.Interpreting.InterpreterAction<T> mul
                = FindAction("Mul");

            /// <summary>
            /// Runs after every field initializer above, so the word lists already exist when they
            /// are mapped into the lexicon entries at the end.
            /// </summary>
            static NumeralsData()
            {
                // Flattens 27 rule lists from DeclOp calls into one list. The symbol sequences
                // line up with the rewrite patterns in Actions: Integral is L_Sign then
                // @_Integral, and Rational has the plain, 'point' and 'and' forms; the scale,
                // fraction and lexicon nonterminals follow. The ε entries in L_And, L_Sign and
                // L_Unit use the usual grammar symbol for the empty string.
                NumeralsRules = Microsoft.FSharp.Collections.ListModule.Concat<Mercury.Syntax.Rule>(
                    FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("Integral", FSharpList<string>
                        .Cons("L_Sign", FSharpList<string>
                        .Cons("@_Integral", FSharpList<string>
                        .Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("Rational", FSharpList<string>
                        .Cons("L_Sign", FSharpList<string>
                        .Cons("@_Integral", FSharpList<string>
                        .Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("Rational", FSharpList<string>
                        .Cons("L_Sign", FSharpList<string>
                        .Cons("@_Integral", FSharpList<string>
                        .Cons("point", FSharpList<string>
                        .Cons("@_Integral", FSharpList<string>
                        .Empty))))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("Rational", FSharpList<string>
                        .Cons("L_Sign", FSharpList<string>
                        .Cons("@_Integral", FSharpList<string>
                        .Cons("and", FSharpList<string>
                        .Cons("@_Rational", FSharpList<string>
                        .Empty))))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("@_Integral", FSharpList<string>
                        .Cons("@_Units", FSharpList<string>
                        .Cons("@_Tens", FSharpList<string>
                        .Cons("@_Hundreds", FSharpList<string>
                        .Cons("@_Thousands", FSharpList<string>
                        .Cons("@_Millions", FSharpList<string>
                        .Empty)))))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("@_Rational", FSharpList<string>
                        .Cons("@_Tenths", FSharpList<string>
                        .Cons("@_Hundredths", FSharpList<string>
                        .Cons("@_Thousandths", FSharpList<string>
                        .Empty)))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusGreaterGreater("@_Tens", 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("L_Tens", 
                            FSharpList<string>.Empty), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("L_Tens", 
                            FSharpList<string>.Cons("-", FSharpList<string>.Cons("@_Units", FSharpList<string>.Empty))), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("L_Teens", 
                            FSharpList<string>.Empty), FSharpList<FSharpList<string>>.Empty)))), 
                    FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusGreaterGreater("@_Hundreds", 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Hundreds", 
                            FSharpList<string>.Cons("hundred", 
                            FSharpList<string>.Empty)), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Hundreds", 
                            FSharpList<string>.Cons("hundred", 
                            FSharpList<string>.Cons("L_And", 
                            FSharpList<string>.Cons("Y_Hundreds", 
                            FSharpList<string>.Empty)))), 
                        FSharpList<FSharpList<string>>.Empty))), 
                    FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusGreaterGreater("@_Thousands", 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Thousands", 
                            FSharpList<string>.Cons("thousand", 
                            FSharpList<string>.Empty)), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Thousands", 
                            FSharpList<string>.Cons("thousand", 
                            FSharpList<string>.Cons(",", 
                            FSharpList<string>.Cons("Y_Thousands", 
                            FSharpList<string>.Empty)))), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Thousands", 
                            FSharpList<string>.Cons("thousand", 
                            FSharpList<string>.Cons("L_And", 
                            FSharpList<string>.Cons("Y_Hundreds", 
                            FSharpList<string>.Empty)))), 
                        FSharpList<FSharpList<string>>.Empty)))), 
                    FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusGreaterGreater("@_Millions", 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Thousands", 
                            FSharpList<string>.Cons("million", 
                            FSharpList<string>.Empty)), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Thousands", 
                            FSharpList<string>.Cons("million", 
                            FSharpList<string>.Cons(",", 
                            FSharpList<string>.Cons("Y_Millions", 
                            FSharpList<string>.Empty)))), 
                        FSharpList<FSharpList<string>>.Cons(FSharpList<string>.Cons("X_Thousands", 
                            FSharpList<string>.Cons("million", 
                            FSharpList<string>.Cons("L_And", 
                            FSharpList<string>.Cons("Y_Hundreds", 
                            FSharpList<string>.Empty)))), 
                        FSharpList<FSharpList<string>>.Empty)))), 
                    FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("@_Tenths", 
                        FSharpList<string>.Cons("@_Units", 
                        FSharpList<string>.Cons("L_Tenths", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("@_Hundredths", 
                        FSharpList<string>.Cons("Y_Hundreds",
                        FSharpList<string>.Cons("L_Hundredths", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.op_MinusMinusMinusGreater("@_Thousandths", 
                        FSharpList<string>.Cons("Y_Thousands", 
                        FSharpList<string>.Cons("L_Thousandths", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("X_Hundreds", 
                        FSharpList<string>.Cons("L_Unit", 
                        FSharpList<string>.Cons("@_Units", 
                        FSharpList<string>.Cons("@_Tens", 
                        FSharpList<string>.Empty)))),  FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("Y_Hundreds", 
                        FSharpList<string>.Cons("@_Units", 
                        FSharpList<string>.Cons("@_Tens", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("X_Thousands", 
                        FSharpList<string>.Cons("L_Unit", 
                        FSharpList<string>.Cons("@_Units", 
                        FSharpList<string>.Cons("@_Tens", 
                        FSharpList<string>.Cons("@_Hundreds", 
                        FSharpList<string>.Empty))))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("Y_Thousands", 
                        FSharpList<string>.Cons("@_Units", 
                        FSharpList<string>.Cons("@_Tens", 
                        FSharpList<string>.Cons("@_Hundreds", 
                        FSharpList<string>.Empty)))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("Y_Millions", 
                        FSharpList<string>.Cons("@_Units", 
                        FSharpList<string>.Cons("@_Tens", 
                        FSharpList<string>.Cons("@_Hundreds", 
                        FSharpList<string>.Cons("@_Thousands", 
                        FSharpList<string>.Empty))))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_And", 
                        FSharpList<string>.Cons("ε", 
                        FSharpList<string>.Cons("and", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Sign", 
                        FSharpList<string>.Cons("ε", 
                        FSharpList<string>.Cons("plus", 
                        FSharpList<string>.Cons("minus", 
                        FSharpList<string>.Cons("negative", 
                        FSharpList<string>.Empty))))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Unit", 
                        FSharpList<string>.Cons("ε", 
                        FSharpList<string>.Empty)), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Tenths", 
                        FSharpList<string>.Cons("tenth", 
                        FSharpList<string>.Cons("tenths", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Hundredths", 
                        FSharpList<string>.Cons("hundredth", 
                        FSharpList<string>.Cons("hundredths", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Thousandths", 
                        FSharpList<string>.Cons("thousandth", 
                        FSharpList<string>.Cons("thousandths", 
                        FSharpList<string>.Empty))), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("@_Units", Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<string, int>, string>(new UnitsWord(), unitslist)), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Teens", Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<string, int>, string>(new TeensWord(), teenslist)), FSharpList<FSharpList<Mercury.Syntax.Rule>>.Cons(
                    DeclOp.lex("L_Tens", Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<string, int>, string>(new TensWord(), tenslist)),
                    FSharpList<FSharpList<Mercury.Syntax.Rule>>.Empty))))))))))))))))))))))))))));
            }

            /// <summary>
            /// Returns the grammar built once by the static constructor; every call returns that
            /// same list.
            /// </summary>
            public static FSharpList<Mercury.Syntax.Rule> Rules()
            {
                return NumeralsRules;
            }

            /// <summary>
            /// Builds the 55 rewrite rules for T. The pack actions call f with a boxed int or
            /// double, and the unpack actions cast g's result to int or double. The rules fall into
            /// groups: eight fixed rules, eight pass-through rules, six scale rules, three fraction
            /// rules and thirty word rules, concatenated in that order.
            /// </summary>
            public static FSharpList<Mercury.Interpreting.RewriteRule<T>> Actions(
                FSharpFunc<Object, T> f, FSharpFunc<T, Object> g)
            {
                // The integral pack action, named @IntegralPack, wraps an IntegralPacker delegate.
                // Every integral builder below shares this one instance, so all integral results
                // go through the same conversion.
                Mercury.Interpreting.ConvertAction<T, int, T> createintegralpack = 
                    (new Mercury.Interpreting.ConvertAction<T, int, T>("@IntegralPack", 
                    new IntegralPacker<T>(f).Invoke, Mercury.Interpreting.ArgumentType.ValueArg));
                // The integral unpack action, @IntegralUnpack; its delegate unboxes g's result as
                // int, so g must hand back a boxed int for integral values.
                Mercury.Interpreting.ConvertAction<T, T, int> createintegralunpack = 
                    (new Mercury.Interpreting.ConvertAction<T, T, int>("@IntegralUnpack", 
                    new IntegralUnpacker<T>(g).Invoke, Mercury.Interpreting.ArgumentType.ValueArg));
                // The rational pack action, @RationalPack, passes each double result to f through
                // RationalPacker.
                Mercury.Interpreting.ConvertAction<T, double, T> createrationalpack = 
                    (new Mercury.Interpreting.ConvertAction<T, double, T>("@RationalPack", 
                    new RationalPacker<T>(f).Invoke, Mercury.Interpreting.ArgumentType.ValueArg));
                // The rational unpack action, @RationalUnpack, unboxes g's result as double; only
                // the 'and' rule uses it.
                Mercury.Interpreting.ConvertAction<T, T, double> createrationalunpack = 
                    (new Mercury.Interpreting.ConvertAction<T, T, double>("@RationalUnpack", 
                    new RationalUnpacker<T>(g).Invoke, Mercury.Interpreting.ArgumentType.ValueArg));

                // Single instance shared by the decimal rule to turn the digits after point into a
                // fraction.
                var ratcalcact = new RationalAction<T> ();
                // Mapped over the all list below to create the pass-through rules.
                var term = new EvalRule<T> (); 

                // Positive Integral
                var ptp = new PositiveSignBuilder<T>(createintegralpack);
                // Sign factor +1, used as the multiplier of the Integral and Rational rules when
                // the sign is absent or plus.
                var rhsp = new Mercury.Interpreting.ActionCall<T> (NumeralsData<T>.identity, 
                    FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                    Mercury.Interpreting.ConstantParameter.IntegralParameter (1), 
                    FSharpList<Mercury.Interpreting.IFormalParameter>.Empty));
                // Pattern L_Sign(c), where c is a constant built from the symbols ε and plus
                // through ToSymbol, so an omitted sign or the word plus yields 1.
                var resp = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>
                    .InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptp, new Mercury.Interpreting.Structure(
                new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                "L_Sign")), FSharpList<Mercury.Interpreting.IElement>.Cons(
                new Mercury.Interpreting.Constant(Microsoft.FSharp.Collections.ListModule.
                Map<string, Mercury.Syntax.Symbol> (new ToSymbol(), 
                FSharpList<string>.Cons ("ε", FSharpList<string>.Cons ("plus", 
                FSharpList<string>.Empty)))), FSharpList<Mercury.Interpreting.IElement>.Empty)), 
                rhsp);

                // Negative Integral
                var ptn = new NegativeSignBuilder<T>(createintegralpack);
                // Sign factor −1, for minus and negative.
                var rhsn = new Mercury.Interpreting.ActionCall<T> (NumeralsData<T>.identity, 
                    FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                    Mercury.Interpreting.ConstantParameter.IntegralParameter (-1), 
                    FSharpList<Mercury.Interpreting.IFormalParameter>.Empty));
                // Pattern L_Sign(_) with a wildcard, which also accepts ε and plus; the
                // positive-sign rule comes before it in the returned list.
                var resn = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>
                    .InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptn, new Mercury.Interpreting.Structure (
                    new Mercury.Interpreting.Constant (new Mercury.Syntax.Symbol (
                    "L_Sign")), FSharpList<Mercury.Interpreting.IElement>.Cons (
                    new Mercury.Interpreting.Wildcard (), FSharpList<Mercury.Interpreting.IElement>.
                    Empty)), rhsn);

                // Hundreds Unit
                var ptu = new UnitBuilder<T>(createintegralpack);
                // L_Unit has only the ε word in the grammar, and its value 1 makes an omitted
                // count in X_Hundreds or X_Thousands act as one.
                var rhsu = new Mercury.Interpreting.ActionCall<T> (NumeralsData<T>.identity, 
                    FSharpList<Mercury.Interpreting.IFormalParameter>.Cons (
                    Mercury.Interpreting.ConstantParameter.IntegralParameter (1), 
                    FSharpList<Mercury.Interpreting.IFormalParameter>.Empty));
                // Pattern L_Unit(_) ignores its child entirely.
                var resu = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>
                    .InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptu, new Mercury.Interpreting.Structure (
                    new Mercury.Interpreting.Constant (new Mercury.Syntax.Symbol (
                    "L_Unit")), FSharpList<Mercury.Interpreting.IElement>.Cons (
                    new Mercury.Interpreting.Wildcard (), FSharpList<Mercury.Interpreting.IElement>.
                    Empty)), rhsu);

                // Integral
                var ptx = new IntegralBuilder<T>(createintegralpack);
                // Pattern Integral(s, n): s is the sign node and n the magnitude, in the same
                // order as the grammar rule.
                var lhsx = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                    "Integral")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("s", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("n", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty)));
                // value(s) * value(n). For minus forty, s yields −1 and n yields 40, so the result
                // is −40.
                var rhsx = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(UnpackIntegral(createintegralunpack, "s"), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(UnpackIntegral(createintegralunpack, "n"), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Empty)));
                // Packed through IntegralBuilder with the integral pack action.
                var resx = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptx, lhsx, rhsx);

                // Rational
                var ptr = new RationalBuilder<T>(createrationalpack);
                // Pattern Rational(s, i) for a whole number used where a rational is expected.
                var lhsr = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                    "Rational")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("s", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("i", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty)));
                // value(s) * value(i), read through the integral unpack but packed by
                // RationalBuilder with the rational pack action. For minus seven the product is
                // −7.
                var rhsr = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(UnpackIntegral(createintegralunpack, "s"), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(UnpackIntegral(createintegralunpack, "i"), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Empty)));
                var resr = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptr, lhsr, rhsr);

                // Rational Decimal
                var ptrd = new DecimalBuilder<T>(createrationalpack);
                // Pattern Rational(s, i, point, j): the literal point separates the whole part i
                // from the digits j.
                var lhsrd = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                    "Rational")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("s", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("i", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol("point")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("j", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty)))));
                // value(s) * (value(i) + RationalAction(value(j))). For two point five, s = 1, i =
                // 2 and j = 5; RationalAction gives 0.5, so the result is 1 * (2 + 0.5) = 2.5.
                var rhsrd = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(UnpackIntegral(createintegralunpack, "s"), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.add, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(UnpackIntegral(createintegralunpack, 
                    "i"), FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(new Mercury.Interpreting.ActionCall<T>(ratcalcact, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(UnpackIntegral(createintegralunpack, 
                    "j"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty)), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Empty))), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Empty)));
                // Packed through DecimalBuilder with the rational pack, since the result is
                // fractional.
                var resrd = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptrd, lhsrd, rhsrd);

                // Rational Decimal Combinator
                var ptj = new CombinedBuilder<T>(createrationalpack);
                // Pattern Rational(s, i, and, r): r is a nested rational node, such as a fraction
                // phrase.
                var lhsj = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                    "Rational")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("s", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("i", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol("and")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("r", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty)))));
                // value(s) * (value(i) + value(r)), with r read through the rational unpack. For
                // one and three tenths, r yields 3 * 0.1, so the result is about 1.3.
                var rhsj = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.mul, FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(UnpackIntegral(createintegralunpack, "s"), FSharpList<Mercury.Interpreting.IFormalParameter>
                    .Cons(new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.add, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                    UnpackIntegral(createintegralunpack, "i"), FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                    UnpackRational(createrationalunpack, "r"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty))), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty)));
                var resj = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptj, lhsj, rhsj);

                // Tens
                var ptt = new TensBuilder<T>(createintegralpack);
                // Pattern @_Tens(t, -, u), the hyphenated form; the single-child @_Tens forms go
                // through the pass-through rule built from all.
                var lhst = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                    "@_Tens")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("t", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol("-")), FSharpList<Mercury.Interpreting.IElement>.Cons(new Mercury.Interpreting.Variable("u", Mercury.Syntax.SymbolType.Variable, FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty))));
                // value(t) + value(u): forty-two gives 40 + 2 = 42.
                var rhst = new Mercury.Interpreting.ActionCall<T>(NumeralsData<T>.add, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                    UnpackIntegral(createintegralunpack, "t"), FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(
                    UnpackIntegral(createintegralunpack, "u"), FSharpList<Mercury.Interpreting.IFormalParameter>.Empty)));
                var rest = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(ptt, lhst, rhst);


                // The eight hand-built rules in this order: positive sign, negative sign, unit,
                // Integral, plain Rational, decimal, 'and' and hyphenated tens.
                var fixedrules = FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resp, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resn, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resu, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resx, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resr, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resrd, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(resj, 
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Cons(rest,
                    FSharpList<Mercury.Interpreting.RewriteRule<T>>.Empty))))))));

                // Eight pass-through rules, one per name in all, each rewriting name(x) to Eval
                // applied to x.
                var allrules = Microsoft.FSharp.Collections.ListModule.Map<string,
                    Mercury.Interpreting.RewriteRule<T>> (term, all);

                // Scale rules with multipliers 100, 1000 and 1000000 for the hundreds, thousands
                // and millions nonterminals, two rules each.
                var hundredsspkg = ScaleRules(createintegralpack, createintegralunpack, "@_Hundreds", 
                    "hundred", 100);
                var thousandsspkg = ScaleRules(createintegralpack, createintegralunpack, "@_Thousands", 
                    "thousand", 1000);
                var millionsspkg = ScaleRules(createintegralpack, createintegralunpack, "@_Millions", 
                    "million", 1000000);
                // Fraction rules with place values 0.1, 0.01 and 0.001, one rule each, all packed
                // as rationals.
                var tenthspkg = FractionRules(createintegralunpack, createrationalpack, "@_Tenths", 
                    0.1);
                var hundredthspkg = FractionRules(createintegralunpack, createrationalpack, 
                    "@_Hundredths", 0.01);
                var thousandthspkg = FractionRules(createintegralunpack, createrationalpack, 
                    "@_Thousandths", 0.001);
                // One rule per word: 11 unit words, 10 teen words and 9 tens words. Units use
                // @_Units while teens and tens use L_Teens and L_Tens, the same names the
                // grammar's lexicon entries use.
                var unitsspkg = LexiconRules(createintegralpack, "@_Units", unitslist);
                var teenspkg = LexiconRules(createintegralpack, "L_Teens", teenslist);
                var tensspkg = LexiconRules(createintegralpack, "L_Tens", tenslist);

                // The groups in the order they appear in the result: fixed, pass-through, scales,
                // fractions, then word lexicons.
                var resstack = FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(fixedrules, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(allrules, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(hundredsspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(thousandsspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(millionsspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(tenthspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(hundredthspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(thousandthspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(unitsspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(teenspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Cons(tensspkg, FSharpList<FSharpList<Mercury.Interpreting.RewriteRule<T>>>
                    .Empty)))))))))));

                // Concat keeps both the group order and each group's inner order, giving 8 + 8 + 6
                // + 3 + 30 = 55 rules.
                return Microsoft.FSharp.Collections.ListModule.Concat<Mercury.Interpreting.RewriteRule<T>>(resstack);
            }

            /// <summary>
            /// Looks up an action by exact name in acts. SeqModule.Find throws KeyNotFoundException
            /// when nothing matches, and since the lookups run from static initializers, that
            /// failure surfaces as a TypeInitializationException on first use of
            /// NumeralsData&lt;T&gt;.
            /// </summary>
            internal static Mercury.Interpreting.InterpreterAction<T> FindAction(string s)
            {
                // If several actions share a name, the first one in list order is returned.
                return Microsoft.FSharp.Collections.SeqModule.Find<Mercury.Interpreting.InterpreterAction<T>>(new ActionNameMatch<T>(s), NumeralsData<T>.acts);
            }
        }
    }

    internal class UnitsWord : FSharpFunc<Tuple<string, int>, string>
    {
        internal UnitsWord() { }

        public override string Invoke(Tuple<string, int> tuple)
        {
            return tuple.Item1;
        }
    }

    /// <summary>
    /// The same projection, applied to teenslist for the L_Teens lexicon.
    /// </summary>
    internal class TeensWord : FSharpFunc<Tuple<string, int>, string>
    {
        internal TeensWord() { }

        public override string Invoke(Tuple<string, int> tuple)
        {
            return tuple.Item1;
        }
    }

    /// <summary>
    /// The same projection, applied to tenslist for the L_Tens lexicon.
    /// </summary>
    internal class TensWord : FSharpFunc<Tuple<string, int>, string>
    {
        internal TensWord() { }

        public override string Invoke(Tuple<string, int> tuple)
        {
            return tuple.Item1;
        }
    }

    /// <summary>
    /// Adapts the caller's f to the int-typed delegate that the integral pack action takes; the int
    /// is boxed when passed to f.
    /// </summary>
    [System.Serializable]
    internal sealed class IntegralPacker<T> where T : class
    {
        public FSharpFunc<object, T> f;

        public IntegralPacker(FSharpFunc<object, T> f)
        {
            this.f = f; 
        }

        internal T Invoke(int arg)
        {
            return f.Invoke(arg);
        }
    }

    /// <summary>
    /// Adapts the caller's g to the int-returning delegate that the integral unpack action takes.
    /// </summary>
    [System.Serializable]
    internal sealed class IntegralUnpacker<T> where T : class
    {
        public FSharpFunc<T, object> g;

        public IntegralUnpacker(FSharpFunc<T, object> g)
        {
            this.g = g; 
        }

        internal int Invoke(T arg)
        {
            // Unboxing cast: the object from g must be a boxed int. Any other boxed type, such as
            // long or double, throws InvalidCastException, and null throws NullReferenceException.
            return (int)g.Invoke(arg);
        }
    }

    [System.Serializable]
    internal sealed class RationalPacker<T> where T : class
    {
        public FSharpFunc<object, T> f;

        public RationalPacker(FSharpFunc<object, T> f)
        {
            this.f = f; 
        }

        internal T Invoke(double arg)
        {
            return f.Invoke(arg);
        }
    }

    [System.Serializable]
    internal sealed class RationalUnpacker<T> where T : class
    {
        public FSharpFunc<T, object> g;

        public RationalUnpacker(FSharpFunc<T, object> g)
        {
            this.g = g; 
        }

        internal double Invoke(T arg)
        {
            // Unboxes to double, so a boxed int from g throws InvalidCastException instead of
            // converting; g must return a boxed double for rational values.
            return (double)g.Invoke(arg);
        }
    }

    /// <summary>
    /// Makes a pass-through rule for one nonterminal name: name(x) rewrites to Eval applied to x,
    /// with no pack or unpack step, so the node's value is whatever Eval gives for its child.
    /// </summary>
    internal class EvalRule<T>
        : FSharpFunc<string, Mercury.Interpreting.RewriteRule<T>>
        where T : class
    {
        internal EvalRule() { }

        public override Mercury.Interpreting.RewriteRule<T> Invoke(string s)
        {
            // A pattern with the given name as head and a single child bound to x.
            var lhs = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(s)),
                FSharpList<Mercury.Interpreting.IElement>.Cons(
                new Mercury.Interpreting.Variable("x", Mercury.Syntax.SymbolType.Variable,
                FSharpList<Mercury.Syntax.Symbol>.Empty), FSharpList<Mercury.Interpreting.IElement>.Empty));
            // The right side refers to x, the same name bound in the pattern.
            var rhs = DeclOp.op_HatBarLess<T>(Numerals.NumeralsData<T>.ev, 
                new Mercury.Interpreting.VariableParameter("x"));
            return new Mercury.Interpreting.RewriteRule<T>(lhs, rhs);
        }
    }

    /// <summary>
    /// Final step for every integral builder: holds the pack action and the pattern, and turns a
    /// body into the rule pattern → ipack(body).
    /// </summary>
    [System.Serializable]
    internal class IntegralPackRule<T> : 
        FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> ipack;
        public Mercury.Interpreting.IElement s;

        internal IntegralPackRule(Mercury.Interpreting.InterpreterAction<T> ipack, Mercury.Interpreting.IElement s) {
            this.ipack = ipack;
            this.s = s;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.IFormalParameter b)
        {
            var r = DeclOp.op_HatBarLess<T>(ipack, b);
            // The cast requires s to be a Structure. Every pattern that this file's builders pass
            // in is one; any other IElement throws InvalidCastException.
            return new Mercury.Interpreting.RewriteRule<T>((Mercury.Interpreting.Structure) s, r);
        }
    }

    /// <summary>
    /// Rational counterpart of IntegralPackRule: the body's result goes through fpack instead.
    /// </summary>
    [System.Serializable]
    internal class RationalPackRule<T> : 
        FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> fpack;
        public Mercury.Interpreting.IElement s;

        internal RationalPackRule(Mercury.Interpreting.InterpreterAction<T> fpack, Mercury.Interpreting.IElement s) {
            this.fpack = fpack;
            this.s = s;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.IFormalParameter b)
        {
            var r = DeclOp.op_HatBarLess<T>(fpack, b);
            // Same Structure requirement on s as in IntegralPackRule.
            return new Mercury.Interpreting.RewriteRule<T>((Mercury.Interpreting.Structure) s, r);
        }
    }

    /// <summary>
    /// Second step of a curried builder. It passes the ActionCall on as the packed rule body. The
    /// other *Applied classes below follow the same pattern.
    /// </summary>
    [System.Serializable]
    internal class ScaleUnitApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        /// <summary>
        /// The closure returned by PackIntegralRule, already holding the pattern and the integral
        /// pack action.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal ScaleUnitApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// First step for ScaleRules' bare-multiple rule: takes the pattern, binds it to the integral
    /// pack through PackIntegralRule and returns a ScaleUnitApplied that waits for the body.
    /// </summary>
    [System.Serializable]
    internal class ScaleUnitBuilder<T> : 
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal ScaleUnitBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(
            Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new ScaleUnitApplied<T>(res);
        }
    }

    /// <summary>
    /// Behaves exactly as ScaleUnitApplied; only ScaleSumBuilder creates it.
    /// </summary>
    [System.Serializable]
    internal class ScaleSumApplied<T> : 
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal ScaleSumApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// First step for ScaleRules' sum rule; it behaves the same as ScaleUnitBuilder and also packs
    /// with the integral pack.
    /// </summary>
    [System.Serializable]
    internal class ScaleSumBuilder<T> : 
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal ScaleSumBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(
            Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new ScaleSumApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes FractionRules' rule. The wrapped closure is a RationalPackRule, so the body's
    /// double product is packed as a rational.
    /// </summary>
    [System.Serializable]
    internal class FractionApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal FractionApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for FractionRules. Unlike the scale builders it calls PackRationalRule, so fpack
    /// must be the rational pack action.
    /// </summary>
    [System.Serializable]
    internal class FractionBuilder<T> : 
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> fpack;

        internal FractionBuilder(Mercury.Interpreting.InterpreterAction<T> fpack) {
            this.fpack = fpack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(
            Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackRationalRule(fpack, pattern);
            return new FractionApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes one lexicon rule with the Identity body built in LexiconEntry.
    /// </summary>
    [System.Serializable]
    internal class LexiconApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal LexiconApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder used by LexiconEntry; it packs with the integral pack.
    /// </summary>
    [System.Serializable]
    internal class LexiconBuilder<T> : 
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal LexiconBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(
            Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new LexiconApplied<T>(res);
        }
    }

    /// <summary>
    /// Mapping function for LexiconRules: each call creates a fresh builder and builds the rule for
    /// one (word, value) entry.
    /// </summary>
    [System.Serializable]
    internal class LexiconEntry<T> :
        FSharpFunc<Tuple<string, int>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Mercury.Interpreting.InterpreterAction<T> ipack;
        public string ntrm;

        internal LexiconEntry(Mercury.Interpreting.InterpreterAction<T> ipack, string ntrm) {
            this.ipack = ipack;
            this.ntrm = ntrm;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Tuple<string, int> entry)
        {
            var term = entry.Item1;
            var i = entry.Item2;
            var create = new LexiconBuilder<T>(ipack);
            // Pattern ntrm(word): a single child that must be the literal word.
            var lhs = new Mercury.Interpreting.Structure(new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(
                ntrm)), FSharpList<Mercury.Interpreting.IElement>.Cons(
                new Mercury.Interpreting.Constant(new Mercury.Syntax.Symbol(term)), FSharpList<Mercury.Interpreting.IElement>.Empty));
            // Body Identity(value). For the entry (dozen, 12) under L_Teens, the rule rewrites
            // L_Teens(dozen) to 12 packed by ipack.
            var rhs = new Mercury.Interpreting.ActionCall<T>(Numerals.NumeralsData<T>.identity, FSharpList<
                Mercury.Interpreting.IFormalParameter>.Cons(Mercury.Interpreting.ConstantParameter.IntegralParameter(i), 
                FSharpList<Mercury.Interpreting.IFormalParameter>.Empty));
            // Applies the pattern and then the body through the curried builder and returns the
            // finished rule.
            var res = FSharpFunc<Mercury.Interpreting.IElement, Mercury.Interpreting.ActionCall<T>>.InvokeFast<Mercury.Interpreting.RewriteRule<T>>(create, lhs, rhs);
            return res;
        }
    }

    /// <summary>
    /// Completes the positive-sign rule with the Identity(1) body.
    /// </summary>
    [System.Serializable]
    internal class PositiveSignApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal PositiveSignApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the positive-sign rule, using the integral pack.
    /// </summary>
    [System.Serializable]
    internal class PositiveSignBuilder<T> : 
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal PositiveSignBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new PositiveSignApplied<T>(res);
        }
    }

    /// <summary>
    /// Turns a word into a Mercury symbol through DeclOp.sym; Actions maps it over ε and plus to
    /// build the constant in the positive-sign pattern.
    /// </summary>
    [System.Serializable]
    internal class ToSymbol : FSharpFunc<string, Mercury.Syntax.Symbol>
    {
        internal ToSymbol() { }
        public override Mercury.Syntax.Symbol Invoke(string word)
        {
            return DeclOp.sym(word);
        }
    }

    /// <summary>
    /// Completes the negative-sign rule with the Identity(−1) body.
    /// </summary>
    [System.Serializable]
    internal class NegativeSignApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal NegativeSignApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the negative-sign rule, using the integral pack.
    /// </summary>
    [System.Serializable]
    internal class NegativeSignBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal NegativeSignBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new NegativeSignApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes the L_Unit rule with the Identity(1) body.
    /// </summary>
    [System.Serializable]
    internal class UnitApplied<T> : 
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal UnitApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the L_Unit rule, using the integral pack.
    /// </summary>
    [System.Serializable]
    internal class UnitBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal UnitBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new UnitApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes the Integral rule, whose body multiplies the sign by the magnitude.
    /// </summary>
    [System.Serializable]
    internal class IntegralApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal IntegralApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the Integral rule, using the integral pack.
    /// </summary>
    [System.Serializable]
    internal class IntegralBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal IntegralBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new IntegralApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes the plain Rational rule; the wrapped closure packs with the rational pack.
    /// </summary>
    [System.Serializable]
    internal class RationalApplied<T> : 
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal RationalApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the plain Rational rule; it calls PackRationalRule even though both factors are
    /// read as integers.
    /// </summary>
    [System.Serializable]
    internal class RationalBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> fpack;

        internal RationalBuilder(Mercury.Interpreting.InterpreterAction<T> fpack) {
            this.fpack = fpack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackRationalRule(fpack, pattern);
            return new RationalApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes the 'point' rule, whose body is the sign times the sum of the whole part and the
    /// digits after point.
    /// </summary>
    [System.Serializable]
    internal class DecimalApplied<T> : 
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal DecimalApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the 'point' rule, using the rational pack.
    /// </summary>
    [System.Serializable]
    internal class DecimalBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> fpack;

        internal DecimalBuilder(Mercury.Interpreting.InterpreterAction<T> fpack) {
            this.fpack = fpack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackRationalRule(fpack, pattern);
            return new DecimalApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes the 'and' rule, whose body is the sign times the sum of the whole part and the
    /// nested rational.
    /// </summary>
    [System.Serializable]
    internal class CombinedApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal CombinedApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the 'and' rule, using the rational pack.
    /// </summary>
    [System.Serializable]
    internal class CombinedBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> fpack;

        internal CombinedBuilder(Mercury.Interpreting.InterpreterAction<T> fpack) {
            this.fpack = fpack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackRationalRule(fpack, pattern);
            return new CombinedApplied<T>(res);
        }
    }

    /// <summary>
    /// Completes the hyphenated tens rule with its Add body.
    /// </summary>
    [System.Serializable]
    internal class TensApplied<T> :
        FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> where T : class
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule;

        internal TensApplied(FSharpFunc<Mercury.Interpreting.IFormalParameter, Mercury.Interpreting.RewriteRule<T>> packRule) {
            this.packRule = packRule;
        }
        public override Mercury.Interpreting.RewriteRule<T> Invoke(Mercury.Interpreting.ActionCall<T> body)
        {
            return packRule.Invoke(body);
        }
    }

    /// <summary>
    /// Builder for the hyphenated tens rule, using the integral pack.
    /// </summary>
    [System.Serializable]
    internal class TensBuilder<T> :
        FSharpFunc<Mercury.Interpreting.IElement, FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>>> where T : class
    {
        public Mercury.Interpreting.InterpreterAction<T> ipack;

        internal TensBuilder(Mercury.Interpreting.InterpreterAction<T> ipack) {
            this.ipack = ipack;
        }
        public override FSharpFunc<Mercury.Interpreting.ActionCall<T>, Mercury.Interpreting.RewriteRule<T>> Invoke(Mercury.Interpreting.IElement pattern)
        {
            var res = Numerals.PackIntegralRule(ipack, pattern);
            return new TensApplied<T>(res);
        }
    }

    /// <summary>
    /// Predicate for FindAction: it returns true for the action whose Name equals the stored name.
    /// </summary>
    [System.Serializable]
    internal class ActionNameMatch<T> :
        FSharpFunc<Mercury.Interpreting.InterpreterAction<T>, bool> where T : class
    {
        public string s;

        internal ActionNameMatch(string s) {
            this.s = s;
        }
        public override bool Invoke(Mercury.Interpreting.InterpreterAction<T> x)
        {
            // The static String.Equals compares ordinally and case-sensitively, so Eval and eval
            // differ; a null Name never equals a non-null s.
            return System.String.Equals(x.Name, s);
        }
    }

}
