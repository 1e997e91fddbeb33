/*
 * Purchase states with explicit values: PURCHASED is 0, CANCELED is 1 and REFUNDED is 2.
 */
using UnityEngine;

public enum GooglePurchaseState
{
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2
};
