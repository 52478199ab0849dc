/*
 * Enumerates two languages, with ENGLISH at zero and RUSSIAN at one.
 */
using UnityEngine;

public enum Language
{
	ENGLISH,
	RUSSIAN
}
