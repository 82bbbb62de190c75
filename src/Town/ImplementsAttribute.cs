using UnityEngine;
using System;

namespace Town
{
    // This is used to specify a UI type, but still pick objects 
    // of a specific type that inherits from a class.
	public class ImplementsAttribute : PropertyAttribute
	{
        public Type ObjectType { get; protected set; }
        public Type InterfaceType { get; protected set; }

        /// <summary>
        /// Inspector attribute holding the field's object type and the interface the chosen object
        /// must implement.
        /// </summary>
        public ImplementsAttribute(Type objectType, Type interfaceType)
		{
            ObjectType = objectType;
            InterfaceType = interfaceType;
		}
	}
}
