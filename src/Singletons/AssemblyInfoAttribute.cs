/*
 * An attribute that accepts one string, then discards it and stores nothing.
 */
using System;
namespace Singletons
{
public
class AssemblyInfoAttribute:Attribute{
public AssemblyInfoAttribute(string str){
}
}
}
