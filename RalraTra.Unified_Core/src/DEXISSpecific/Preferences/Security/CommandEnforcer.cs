using System;
using System.Collections.Generic;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.Security
{
	/// <summary>
	/// Handles enforcing security commands for a particular resource.
	/// A security command resposible for disallowing security 
	/// for a particular object can be added to the <see cref="CommandEnforcer"/>,
	/// so objects can check the <see cref="CommandEnforcer"/> to see if
	/// they need to refuse execution of certain actions.
	/// </summary>
	public class CommandEnforcer
	{
		/// <summary>
		/// Each key holds one array of commands, and key matching uses the key's own Equals and
		/// GetHashCode.
		/// </summary>
		private readonly Dictionary<object, ISecurityCommand[]> _protectedResources =
			new Dictionary<object, ISecurityCommand[]>();
		
		/// <summary>
		/// Sets the commands that can be used to ensure whether a particular object (i.e. GUI element)
		/// can be accessed.
		/// </summary>
		/// <param name="uiElement">The object to protect.</param>
		/// <param name="commands">Array of commands to check before accessing the object.</param>
		public void Set(object uiElement, ISecurityCommand[] commands)
		{
			// Replaces any commands already set for this element instead of adding to them; a null
			// element throws ArgumentNullException.
			_protectedResources[uiElement] = commands;
		}

		/// <summary>
		/// Sets the command that can be used to ensure whether a particular object (i.e. GUI element)
		/// can be accessed.
		/// </summary>
		/// <param name="uiElement">The object to protect.</param>
		/// <param name="command"><see cref="ISecurityCommand"/> to check before accessing the object.</param>
		public void Set(object uiElement, ISecurityCommand command)
		{
			// A null command is stored as a one-entry array, and Check would then throw
			// NullReferenceException.
			_protectedResources[uiElement] = new ISecurityCommand[] { command };
		}

		/// <summary>
		/// Checks whether a particular <see cref="object"/> can be used.
		/// </summary>
		/// <param name="owner">The <see cref="object"/> to check.</param>
		public void Check(object owner)
		{
			// Elements never passed to Set are not checked at all.
			if(_protectedResources.ContainsKey(owner))
			{
				foreach (ISecurityCommand command in _protectedResources[owner])
				{
					// Commands run in array order, and the first one whose Enforce returns false
					// stops the rest from running.
					if (!command.Enforce())
						break;
				}
			}
		}
	}
}
