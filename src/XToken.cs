/*
 * XToken binds many GOLD grammar terminals to a single token class with no members of its own.
 * These include keywords, punctuation and the parser's special symbols. Computable derives from
 * XToken, so value-producing nodes such as OctLiteral are tokens too. OctLiteral maps its own
 * terminal to its own class.
 */
using System;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
// Each TerminalAttribute maps the named terminal to XToken. For these symbols, including (EOF),
// (Whitespace), (Error) and the comment markers, the parser creates a plain XToken that carries no
// value. A new grammar terminal with no class of its own needs an entry here.
[TerminalAttribute("extends")]
[TerminalAttribute("::")]
[TerminalAttribute("Static")]
[TerminalAttribute("=~")]
[TerminalAttribute("Enum")]
[TerminalAttribute("ThreadLock")]
[TerminalAttribute("(EOF)")]
[TerminalAttribute("Try")]
[TerminalAttribute("<=>")]
[TerminalAttribute("as")]
[TerminalAttribute("List")]
[TerminalAttribute("Finally")]
[TerminalAttribute("Catch")]
[TerminalAttribute("Array")]
[TerminalAttribute("?")]
[TerminalAttribute("!?")]
[TerminalAttribute(":")]
[TerminalAttribute(")")]
[TerminalAttribute("~")]
[TerminalAttribute(",")]
[TerminalAttribute("->")]
[TerminalAttribute("(Comment Line)")]
[TerminalAttribute("(Whitespace)")]
[TerminalAttribute("(Error)")]
[TerminalAttribute("(")]
[TerminalAttribute("(Comment End)")]
[TerminalAttribute("(Comment Start)")]
[TerminalAttribute("Function")]
[TerminalAttribute("Foreach")]
[TerminalAttribute("For")]
[TerminalAttribute("Operator")]
[TerminalAttribute("Return")]
[TerminalAttribute("Switch")]
[TerminalAttribute("Else")]
[TerminalAttribute("Case")]
[TerminalAttribute("Break")]
[TerminalAttribute("Do")]
[TerminalAttribute("Continue")]
[TerminalAttribute("Class")]
[TerminalAttribute("Default")]
[TerminalAttribute("Goto")]
[TerminalAttribute("Select")]
[TerminalAttribute("=>")]
[TerminalAttribute("--")]
[TerminalAttribute("x")]
[TerminalAttribute("SREGEX")]
[TerminalAttribute("!")]
[TerminalAttribute("++")]
[TerminalAttribute("New")]
[TerminalAttribute("}")]
[TerminalAttribute("{")]
[TerminalAttribute("]")]
[TerminalAttribute("[")]
[TerminalAttribute("Redo")]
[TerminalAttribute(";")]
public class XToken : SemanticToken
{
}
}
