/*
 * Makes a weighted random choice among strings: each entry holds a number of tickets, and a draw
 * picks one ticket uniformly from the total.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RandomLottery
{
	private class Entry
	{
		public Entry(String s, Int32 i) {
			this.entry = s;
			this.tickets = i;
		}
		public String entry;
		public Int32 tickets;
	}

	private Int32 total_tickets = 0;
	
	private List<Entry> entries = new List<Entry>(); 
	
	public String randomDraw() {
		
		if (this.total_tickets == 0) {
			Debug.LogError("No entries to choose from");
			return null;
		}
		
		// Integer Range excludes its upper bound, so the draw runs from 1 to total_tickets.
		var winning_ticket = UnityEngine.Random.Range(1, total_tickets + 1);
		
		// Walks the entries, subtracting their tickets until the drawn number falls inside one.
		// With A=3 and B=2, a draw of 4 passes A, becomes 1 and returns B.
		foreach (var entry in entries) {
			
			var tickets = entry.tickets;
			if (winning_ticket <= tickets) {
				return entry.entry;
			}
			winning_ticket = winning_ticket - tickets;
		}
	
		Debug.LogError("Um, somehow we ran out of entries.");
		return null;	
	}
	
	public void Add(String s, Int32 weight) {
		this.entries.Add(new Entry(s, weight));
		this.total_tickets += weight;
	}
	
	/// True if entry was removed
	public Boolean Remove(String s, Int32 weight) {
		foreach (var entry in this.entries) {
			// Only the first entry matching both string and weight is removed, and returning at
			// once ends the foreach over the changed list.
			if (entry.entry == s && entry.tickets == weight) {
				this.entries.Remove(entry);
				this.total_tickets -= weight;
				return true;
			}
		}
		
		return false;
	}
}
