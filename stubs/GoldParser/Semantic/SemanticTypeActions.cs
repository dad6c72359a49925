// Stand-in for the bsn.GoldParser engine: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using bsn.GoldParser.Grammar;

namespace bsn.GoldParser.Semantic
{
	// Binds grammar terminals and productions to the [Terminal] classes and [Rule] constructors of
	// the assembly that defines T.
	public class SemanticTypeActions<T> where T : SemanticToken
	{
		private const BindingFlags InstanceMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		private sealed class RuleBinding
		{
			public string Text;
			public ConstructorInfo Constructor;
			public ParameterInfo[] Parameters;
			public int[] Passed;
		}

		private readonly ConstructorInfo[] terminals;
		private readonly RuleBinding[] rules;
		private bool trim;

		public SemanticTypeActions(CompiledGrammar grammar)
		{
			Grammar = grammar ?? throw new ArgumentNullException(nameof(grammar));
			terminals = new ConstructorInfo[grammar.Symbols.Length];
			rules = new RuleBinding[grammar.Productions.Length];
		}

		internal CompiledGrammar Grammar { get; }

		public void Initialize(bool trim)
		{
			this.trim = trim;
			Array.Clear(terminals, 0, terminals.Length);
			Array.Clear(rules, 0, rules.Length);
			Type[] types;
			try
			{
				types = typeof(T).Assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			foreach (Type type in types.Where(t => typeof(T).IsAssignableFrom(t)))
			{
				foreach (TerminalAttribute attribute in type.GetCustomAttributes(typeof(TerminalAttribute), false))
					BindTerminal(type, attribute.SymbolName);
				foreach (ConstructorInfo constructor in type.GetConstructors(InstanceMembers))
					foreach (RuleAttribute attribute in constructor.GetCustomAttributes(typeof(RuleAttribute), false))
						BindRule(constructor, attribute.Rule);
			}

			var missing = new List<string>();
			foreach (Production p in Grammar.Productions)
				if (rules[p.Index] == null && !(trim && p.Rhs.Length == 1))
					missing.Add("production " + p);
			foreach (Symbol s in Grammar.Productions.SelectMany(p => p.Rhs).Where(s => s.IsTerminal).Distinct().OrderBy(s => s.Index))
				if (terminals[s.Index] == null)
					missing.Add("terminal " + s.Name);
			if (missing.Count > 0)
				throw new InvalidOperationException("Semantic actions are missing for:\n" + string.Join("\n", missing));
		}

		private void BindTerminal(Type type, string name)
		{
			Symbol symbol = Grammar.FindSymbol(name);
			if (symbol == null || !symbol.IsTerminal)
				return;
			if (terminals[symbol.Index] != null)
				throw new InvalidOperationException("Terminal " + name + " is bound twice (" + terminals[symbol.Index].DeclaringType + " and " + type + ")");
			if (type.IsAbstract)
				throw new InvalidOperationException("Terminal " + name + " is bound to abstract type " + type);
			ConstructorInfo[] constructors = type.GetConstructors(InstanceMembers);
			terminals[symbol.Index] = constructors.FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == typeof(string))
				?? constructors.FirstOrDefault(c => c.GetParameters().Length == 0)
				?? throw new InvalidOperationException("Type " + type + " bound to terminal " + name + " has no constructor taking a string or nothing");
		}

		private void BindRule(ConstructorInfo constructor, string text)
		{
			RuleText rule = GrammarSource.ParseRule(text);
			Production production = Grammar.FindProduction(rule.Head, rule.Symbols)
				?? throw new InvalidOperationException("Rule \"" + text + "\" on " + constructor.DeclaringType + " matches no production of the grammar");
			if (rules[production.Index] != null)
				throw new InvalidOperationException("Production " + production + " is bound twice (" + rules[production.Index].Constructor.DeclaringType + " and " + constructor.DeclaringType + ")");
			if (constructor.DeclaringType.IsAbstract)
				throw new InvalidOperationException("Rule \"" + text + "\" is bound to a constructor of abstract type " + constructor.DeclaringType);
			int[] passed = Enumerable.Range(0, rule.Symbols.Count).Where(i => !rule.Hidden[i]).ToArray();
			ParameterInfo[] parameters = constructor.GetParameters();
			if (parameters.Length < passed.Length)
				throw new InvalidOperationException("Rule \"" + text + "\" passes " + passed.Length + " symbols but the constructor of "
					+ constructor.DeclaringType + " takes " + parameters.Length + " parameters");
			rules[production.Index] = new RuleBinding { Text = text, Constructor = constructor, Parameters = parameters, Passed = passed };
		}

		internal SemanticToken CreateTerminal(Symbol symbol, string text)
		{
			ConstructorInfo constructor = terminals[symbol.Index]
				?? throw new InvalidOperationException("No semantic type is bound to terminal " + symbol.Name);
			return Invoke(constructor, constructor.GetParameters().Length == 1 ? new object[] { text } : new object[0]);
		}

		// Returns null when the production hands on its single child unchanged (trimmed).
		internal SemanticToken CreateReduction(Production production, SemanticToken[] children)
		{
			RuleBinding binding = rules[production.Index];
			if (binding == null)
			{
				if (trim && children.Length == 1)
					return children[0];
				throw new InvalidOperationException("No semantic action is bound to production " + production);
			}
			var args = new object[binding.Parameters.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type type = binding.Parameters[i].ParameterType;
				if (i < binding.Passed.Length)
				{
					object child = children[binding.Passed[i]];
					if (child != null && !type.IsInstanceOfType(child))
						throw new InvalidOperationException("Rule \"" + binding.Text + "\": parameter '" + binding.Parameters[i].Name + "' of type "
							+ type + " cannot take a child of type " + child.GetType());
					args[i] = child;
				}
				else if (type.IsValueType)
					args[i] = Activator.CreateInstance(type);
			}
			return Invoke(binding.Constructor, args);
		}

		private static SemanticToken Invoke(ConstructorInfo constructor, object[] args)
		{
			try
			{
				return (SemanticToken)constructor.Invoke(args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
