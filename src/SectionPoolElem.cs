/*
 * Serializable random-pool entry holding a Section for the toolkit's random pool.
 */
using System;
using OHM.UnityToolkit;
using UnityEngine;

[Serializable]
public class SectionPoolElem : RandomPoolElement<Section>
{
}
