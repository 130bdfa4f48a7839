/*
 * Credits screen that adds nothing to the MenuBase behaviour it inherits.
 */
using UnityEngine;


public class CreditsMenu : MenuBase
{
	
}
