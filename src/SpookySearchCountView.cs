/*
 * Search-count view variant that adds no behaviour of its own.
 */
using UnityEngine;

public class SpookySearchCountView : SearchCountView {
	
}
