using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Observers register for a notification name; posting calls the observer's method of that name,
/// with the clNotification when the method takes one parameter. Destroyed observers are dropped.
/// </summary>
public class clNotificationCenter
{
	private static Dictionary<string, List<Component>> pObservers = new Dictionary<string, List<Component>>();

	public static void AddObserver( Component aObserver, string aName )
	{
		List<Component> lList;
		if ( !pObservers.TryGetValue( aName, out lList ) )
		{
			lList = new List<Component>();
			pObservers[aName] = lList;
		}
		if ( !lList.Contains( aObserver ) )
		{
			lList.Add( aObserver );
		}
	}

	public static void RemoveObserver( Component aObserver, string aName )
	{
		List<Component> lList;
		if ( pObservers.TryGetValue( aName, out lList ) )
		{
			lList.Remove( aObserver );
		}
	}

	public static void PostNotification( Component aSender, string aName )
	{
		PostNotification( aSender, aName, null );
	}

	public static void PostNotification( Component aSender, string aName, Hashtable aData )
	{
		List<Component> lList;
		if ( !pObservers.TryGetValue( aName, out lList ) )
		{
			return;
		}

		clNotification lNotification = new clNotification( aSender, aName, aData );

		lList.RemoveAll( o => o == null );

		// A copy is walked, as an observer may add or remove observers from its method; one removed
		// or destroyed meanwhile is skipped.
		foreach ( Component lObserver in lList.ToArray() )
		{
			if ( lObserver == null || !lList.Contains( lObserver ) )
			{
				continue;
			}

			MethodInfo lMethod = lObserver.GetType().GetMethod( aName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			if ( lMethod == null )
			{
				continue;
			}

			object[] lArgs = ( lMethod.GetParameters().Length == 1 ) ? new object[] { lNotification } : null;
			lMethod.Invoke( lObserver, BindingFlags.DoNotWrapExceptions, null, lArgs, null );
		}
	}
}
