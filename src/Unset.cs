/*
 * Implements a set of script-callable core functions, each a sealed COREFunction subclass that
 * reports its script name through Name and does its work in Call. Every Call first checks the
 * argument count; on a mismatch it adds a wrong-parameter-count error to mystack and returns
 * without setting a result. Otherwise it evaluates arguments against paramStack and writes its
 * result into RS.sv. The functions cover removing an array element, reading or moving an array's
 * pointer, filtering array entries by key pattern, uppercasing, character-class tests, the hex bit
 * pattern of a float, and reverse lookup in the interpreter's shared enum table. grep_keys keeps
 * its compiled pattern in myObject between calls, and enum_key reads the enum table only while
 * holding the interpreter's enumLock.
 */
using System;

namespace Sputnik
{
    //UNSET
    public sealed class cfUnset : COREFunction
    {
        public cfUnset()
        {
        }
        
        public override string Name
        {
            get
            {
                return "unset";
            }
        }
        
        /// <summary>
        /// Removal works only when the argument is an element pointer: its parent list and key say
        /// where the element lives. For any other argument the evaluated value is just disposed and
        /// the call has no other effect.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV)");
                return;
            }
            //end check param count
            
            SputnikValue myRef = Params[0].value(paramStack);
            myRef.fastType();
            if (Params[0] is OpPointerARRAY)
            {
                OpPointerARRAY popI = (OpPointerARRAY)Params[0];
                SVList list = popI.parentList;
                if (list != null)
                {
                    // parentIsNumeric picks the key form. A numeric pointer addresses the element
                    // by parentInt, and a string pointer addresses it by parentString. Both
                    // branches zero the stored value, if present, before deleting that key.
                    if (popI.parentIsNumeric)
                    {
                        SputnikValue myVal = list.getValue(popI.parentInt);
                        if (myVal != null)
                        {
                            myVal.fastType();
                            myVal.setE_long(0);
                        }
                        list.Delete(popI.parentInt);
                    }
                    else
                    {
                        SputnikValue myVal = list.getValue(popI.parentString);
                        if (myVal != null)
                        {
                            myVal.fastType();
                            myVal.setE_long(0);
                        }
                        list.Delete(popI.parentString);
                    }
                }
            }
            myRef.Dispose();
        }
    }
    
    //CUR
    public sealed class cfCur : COREFunction
    {
        public cfCur()
        {
        }
        
        public override string Name
        {
            get
            {
                return "cur";
            }
        }
        
        /// <summary>
        /// Returns the array's current Pointer. With a second argument the pointer is set first, so
        /// cur(a, 3) stores 3 and returns 3. A non-array first argument returns 0, and the second
        /// argument is then never evaluated.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if ((Params.Count != 1) && (Params.Count != 2))
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV[, I])");
                return;
            }
            //end check param count
            
            SputnikValue myVal = Params[0].value(paramStack);
            if (myVal.Type == SVType.ARRAY)
            {
                SVList list = myVal.VAL;
                if (Params.Count == 2)
                {
                    list.Pointer = (int)Params[1].value(paramStack);
                }
                RS.sv.setE_long(list.Pointer);
            }
            else
            {
                RS.sv.setE_long(0);
            }
        }
    }
    
    //GREP_KEYS
    public sealed class cfGrepKeys : COREFunction
    {
        public cfGrepKeys()
        {
        }
        
        public override string Name
        {
            get
            {
                return "grep_keys";
            }
        }
        
        /// <summary>
        /// Builds a new array from the entries of the first argument, chosen by testing each key
        /// against a pattern. Mode 0 (the default) keeps keys that match, and mode 1 keeps keys
        /// that do not. Any other mode satisfies neither test, so the result is empty.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            switch (Params.Count)
            {
                case 2:
                case 3:
                    //good param count
                    break;
                default:
                    mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(ARRAY, SV, [, I])");
                    return;
            }
            //end check param count
            
            RS.sv.SetValueArray();
            SVList retList = RS.sv.VAL;
            
            RegexVariable regexV;
            
            SputnikValue valRef = Params[0].value(paramStack);
            if (valRef.Type == SVType.ARRAY)
            {
                
                SVList myList = valRef.VAL;
                // A regex literal argument is used directly. Otherwise the string pattern goes
                // into a RegexVariable cached in myObject. A later call reuses that cached object,
                // replacing its pattern and allowing a recompile before matching.
                if (Params[1].type() == ComputableType.REGEX)
                {
                    regexV = (RegexVariable)Params[1];
                }
                else
                {
                    string myRegexS;
                    if (myObject is RegexVariable)
                    {
                        myRegexS = Params[1].value(paramStack);
                        regexV = (RegexVariable)myObject;
                        regexV.value = myRegexS;
                        regexV.AllowRecompile = true;
                    }
                    else
                    {
                        regexV = new RegexVariable((string)Params[1].value(paramStack));
                        myObject = regexV;
                    }
                }
                
                regexV.Recompile(paramStack);
                
                // The third argument is cast to int. For example, grep_keys(a, "^x", 1) returns
                // every entry whose key does not start with x.
                int keyMatchTask = (Params.Count > 2) ? (int)Params[2].value(paramStack) : 0;
                int count = 0;
                // The numeric part has no stored keys, so each element's position is used as its
                // key text. The third element is tested against "2" and, if kept, stored under key
                // "2" in the result.
                foreach (SputnikValue incVal in myList.GetARRAY())
                {
                    if ((keyMatchTask == 0) && regexV.IsMatch(count.ToString(), mystack)
                        || (keyMatchTask == 1) && !regexV.IsMatch(count.ToString(), mystack))
                    {
                        retList.SetKey(count.ToString(), incVal);
                    }
                    count++;
                }
                // Hash entries are tested against their own string keys and copied under the same
                // key, so keys in the result match those in the source.
                foreach (System.Collections.Generic.KeyValuePair<string, SputnikValue> incVal in myList.GetHASH())
                {
                    if ((keyMatchTask == 0) && regexV.IsMatch(incVal.Key, mystack)
                        || (keyMatchTask == 1) && !regexV.IsMatch(incVal.Key, mystack))
                    {
                        retList.SetKey(incVal.Key, incVal.Value);
                    }
                }
            }
        }
    }

    //UPPERCASE
    public sealed class UpperCaseFunction : COREFunction
    {
        public UpperCaseFunction()
        {
        }
        
        public override string Name
        {
            get
            {
                return "uc";
            }
        }
        
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV)");
                return;
            }
            //end check param count
            
            string optS = Params[0].value(paramStack);
            // ToUpper with no culture argument uses the current culture's casing rules.
            optS = optS.ToUpper();
            RS.sv.setE(optS);
        }
    }
    
    //IS_LOWER
    public sealed class cfIsLower : COREFunction
    {
        public cfIsLower()
        {
        }
        
        public override string Name
        {
            get
            {
                return "is_lower";
            }
        }
        
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV)");
                return;
            }
            //end check param count
            
            string optS = Params[0].value(paramStack);
            // The length test is needed because All is true for an empty sequence, which would
            // make "" count as lowercase. "abc" gives 1. "abC" and "ab1" give 0, since an
            // uppercase letter or a digit is not lowercase.
            int preOut = Convert.ToInt32(optS.Length > 0 && System.Linq.Enumerable.All(optS, Char.IsLower));
            RS.sv.setE_long(preOut);
        }
    }
    
    //IS_DIGIT
    public sealed class cfIsDigit : COREFunction
    {
        public cfIsDigit()
        {
        }
        
        public override string Name
        {
            get
            {
                return "is_digit";
            }
        }
        
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV)");
                return;
            }
            //end check param count
            
            SputnikValue valRef = Params[0].value(paramStack);
            string optS = valRef;
            // Char.IsDigit accepts any Unicode decimal digit, not only 0 to 9. "123" gives 1,
            // while "12a" and "" give 0.
            RS.sv.setE_long((optS.Length > 0 && System.Linq.Enumerable.All(optS, Char.IsDigit)) ? 1 : 0);
        }
    }
    
    //IS_ALPHA_NUMERIC
    public sealed class cfIsAlphaNumeric : COREFunction
    {
        public cfIsAlphaNumeric()
        {
        }
        
        public override string Name
        {
            get
            {
                return "is_an";
            }
        }
        
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV)");
                return;
            }
            //end check param count
            
            string optS = Params[0].value(paramStack);
            // Letters and digits from any script pass. "a1" gives 1, while "a-1" and "" give 0.
            int preOut = Convert.ToInt32(optS.Length > 0 && System.Linq.Enumerable.All(optS, Char.IsLetterOrDigit));
            RS.sv.setE_long(preOut);
        }
    }
    
    //F_HEX
    public sealed class cfFHex : COREFunction
    {
        public cfFHex()
        {
        }
        
        public override string Name
        {
            get
            {
                return "fhex";
            }
        }
        
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV)");
                return;
            }
            //end check param count
            float myFloat = (float)(double)Params[0].value(paramStack);
            try
            {
                // GetBytes and ToInt32 use the same machine byte order, so the int holds exactly
                // the float's 32-bit pattern. 1.0 yields "3F800000", formatted as eight uppercase
                // hex digits. Any exception returns an empty string.
                int myInt = BitConverter.ToInt32(BitConverter.GetBytes(myFloat), 0);
                RS.sv.setE(myInt.ToString("X8"));
            }
            catch
            {
                RS.sv.setE("");
            }
        }
    }

    //ENUM_KEY
    public sealed class cfEnumKey : COREFunction
    {
        public cfEnumKey()
        {
        }
        
        public override string Name
        {
            get
            {
                return "enum_key";
            }
        }
        
        /// <summary>
        /// Reverse lookup: given an enum name and an integer, returns the name of a member whose
        /// value equals that integer, uppercased. The enum name is lowercased before lookup, so it
        /// is found only if the table stores it in lowercase.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //check param count
            if (Params.Count != 2)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SV, I)");
                return;
            }
            //end check param count
            
            string enumName = ((string)Params[0].value(paramStack)).ToLowerInvariant();
            int enumInt = (int)Params[1].value(paramStack);
            
            // enumList is shared interpreter state, so it is read only under enumLock. Returning
            // from inside the loop releases the lock. If two members share a value, the first one
            // met while enumerating the hash wins.
            lock(mystack.myInterp.enumLock)
            {
                if (mystack.myInterp.enumList.ContainsKey(enumName))
                {
                    SVList enumElement = mystack.myInterp.enumList[enumName];
                    foreach (System.Collections.Generic.KeyValuePair<string, SputnikValue> myVal in enumElement.GetHASH())
                    {
                        if (enumInt == (int)myVal.Value)
                        {
                            RS.sv.setE(myVal.Key.ToUpperInvariant());
                            return;
                        }
                    }
                }
            }
            
            // Reached when the enum name is not in the table or no member has the requested value.
            // Both cases give an empty string.
            RS.sv.setE("");
        }
    }
}
