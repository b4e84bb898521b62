/*
 * Lets other code register a handler that opens a "more games" dialog; without one the feature
 * reports as unsupported.
 */
using System;
using UnityEngine;

public class MoreGameProvider : MonoBehaviour
{
	public static event Action openMoreGamesDialog;

	public static bool SupportMoreGames
	{
		get
		{
			return MoreGameProvider.openMoreGamesDialog != null;
		}
	}

	public static void OpenMoreGamesDialog()
	{
		if (MoreGameProvider.openMoreGamesDialog != null)
		{
			MoreGameProvider.openMoreGamesDialog();
		}
	}
}
