/*
 * Letter contract that joins an Id and a page link with a label and two timestamps.
 */
using System;

public interface ILetter : IModel, IPageLink
{
	string Label { get; }
	DateTime LetteredAt { get; }
	/// <summary>
	/// ReadAt is nullable and is the only member here with a setter, so callers can write it.
	/// </summary>
	DateTime? ReadAt { get; set; }
}
