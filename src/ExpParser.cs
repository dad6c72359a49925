/*
 * Flattens one parsed token into a list of Computable nodes. An Expressions token gives its
 * objList items, a Params token gives its paramList items, and a lone Computable becomes a
 * one-item list. Null or any other token gives an empty list.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Returns a List of Computables
    /// </summary>
    public sealed class ExpParser
    {
        public ExpParser()
        {
        }

        public static List<Computable> Parse(XToken subject)
        {
            //Null-Exception
            if (subject == null)
                return new List<Computable>();

            List<Computable> expressionList = new List<Computable>();

            #region Expressions
            // Expressions and Params are tested before Computable, so if either also derives from
            // Computable it is unpacked rather than added whole.
            if (subject is Expressions)
            {
                Expressions exp = (Expressions)subject;

                foreach (Computable com in exp.objList)
                {
                    expressionList.Add(com);
                }
            }
            else if (subject is Params)
            {
                Params pr = (Params)subject;

                foreach (Computable com in pr.paramList)
                {
                    expressionList.Add(com);
                }
            }
            else if (subject is Computable)
            {
                expressionList.Add((Computable)subject);
            }
            #endregion
            return expressionList;
        }
    }
}
