// Computable.GetSV and OctLiteral name the value type SV; it is SputnikValue.
global using SV = Sputnik.SputnikValue;
global using Singletons;
