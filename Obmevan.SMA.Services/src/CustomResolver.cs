using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Obmevan.SMA.Services
{
    class CustomResolver : DefaultContractResolver
    {
        /// <summary>
        /// Runs once per dictionary type, and the contract is cached by the resolver, so the key
        /// override costs nothing per serialization.
        /// </summary>
        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            var dictionaryContract = base.CreateDictionaryContract(objectType);

            //Get the dictionary key for the Type 
            var keyType = dictionaryContract.DictionaryKeyType;

            //if key Type is Enum, overriside the default KeyResolver
            if (keyType != null && keyType.IsEnum)
            {
                // The enum name is parsed back to its numeric value, so a key Severity.High with
                // value 2 is written as "2"; a name not defined in the enum throws.
                dictionaryContract.DictionaryKeyResolver =
                    propName => ((int) Enum.Parse(keyType, propName)).ToString();
            }

            return dictionaryContract;
        }
    }
}
