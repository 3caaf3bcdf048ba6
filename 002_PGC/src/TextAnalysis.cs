using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PGC
{
	public enum WordMatch
	{
		Strict = 0,
		StartsWith = 1,
		EndsWith = 2,
		Contains = 3
	}

	/// <summary>
	/// A basic text analysis type that analyses the text based on word frequency.
	/// </summary>
	public class TextAnalysis
	{
		private List<string> _words;
		private string _input;
		
		private List<string> _questions = new List<string>();
		private List<string> _exclamations = new List<string>();
		private List<string> _dialogue = new List<string>();
		private List<string> _quips = new List<string>();
		
		public List<string> Questions { get { return _questions; } }
		public List<string> Exclamations { get { return _exclamations; } }
		public List<string> Dialogue { get { return _dialogue; } }
		public List<string> Quips { get { return _quips; } }

		public TextAnalysis(string input)
		{
			_input = input;
			
			// Glean the dialogue before we destroy the document
			GleanDialogue(input);
		
			// Everything but ASCII letters becomes a space, so "don't" counts as "don" and "t",
			// and accented letters split words.
			input = Regex.Replace(input, @"[^A-Za-z]"," ");
			input = Regex.Replace(input, @"\s+"," ");
			
			// Empty strings from a leading or trailing space are left out of the list and Count.
			string[] words = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			
			_words = new List<string>();
			_words.AddRange(words);
		}
		
		private void GleanDialogue(string input)
		{
			// Paragraph breaks become sentence ends before whitespace, line breaks included, is
			// collapsed, so the last newline rule finds nothing left.
			input = Regex.Replace(input, @"[\n\r][\n\r]+",".");
			input = Regex.Replace(input, @"\s+"," ");
			input = Regex.Replace(input, @"[\n\r]*","");
			input = input.Replace("“", "\"");
			input = input.Replace("”", "\"");
			
			bool found = false;
			
			System.Text.StringBuilder currentString = new System.Text.StringBuilder();
			
			// Sentence ends are only recorded while inside quotes; a quote toggles the mode, so an
			// unbalanced quote flips inside and outside for the rest of the text.
			char[] split = new char[] {'"', '.', '?', '!'};
			
			foreach(char c in input)
			{
				// Quote marks themselves never enter the collected text, but a comma-only run is
				// kept until a terminator.
				if (found && c != '"')
					currentString.Append(c);
					
				// Split at either a ", . , ! or ?
				if (Array.Exists(split, delegate(char mark) { return (c == mark); }))
				{
					// If we've found a dialogue string, store it appropriately
					if (found)
					{
						if (c == '?')
						{
							_questions.Add(currentString.ToString().Trim());
							currentString = new System.Text.StringBuilder();
						}
						else if (c == '!')
						{
							_exclamations.Add(currentString.ToString().Trim());
							currentString = new System.Text.StringBuilder();
						}
						else if (c == '.')
						{
							_dialogue.Add(currentString.ToString().Trim());
							currentString = new System.Text.StringBuilder();
						}
					}
				
					// If it's a " character, toggle our find mode
					if (c == '"')
						found = !found;
				}
			}
			
			// Quips are exclamations then statements, each at most 160 characters; questions are
			// never quips.
			foreach (string line in _exclamations)
			{
				if (line.Length <= 160)
					_quips.Add(line);
			}
			
			foreach (string line in _dialogue)
			{
				if (line.Length <= 160)
					_quips.Add(line);
			}
		}
		
		public int WordCount(string word, WordMatch match)
		{
			// All modes compare upper-cased text, so matching ignores case; an unknown mode
			// behaves like Strict.
			Predicate<string> p;
			
			switch(match)
			{
				case WordMatch.Strict:
					p = delegate(string x) { return x.ToUpper().Equals(word.ToUpper()); }; break;
				case WordMatch.StartsWith:
					p = delegate(string x) { return x.ToUpper().StartsWith(word.ToUpper()); }; break;
				case WordMatch.EndsWith:
					p = delegate(string x) { return x.ToUpper().EndsWith(word.ToUpper()); }; break;
				case WordMatch.Contains:
					p = delegate(string x) { return x.ToUpper().Contains(word.ToUpper()); }; break;
				default:
					p = delegate(string x) { return x.ToUpper().Equals(word.ToUpper()); }; break;
			}
		
			return _words.FindAll(p).Count;
		}
		
		public int ScoreWords(Dictionary<string, int> scores, WordMatch match)
		{
			int count = 0;
			
			// Example: {"raven":3} with five matches adds 15; negative weights subtract.
			foreach (KeyValuePair<string, int> pair in scores)
				count += WordCount(pair.Key, match) * pair.Value;
			
			return count;
		}
		
		public int Count
		{
			get { return _words.Count; }
		}
		
		public string Hash
		{
			get
			{
				// Not secure in the slightest, but who cares.  We're using MD5 so everyone
				// can get the same hashcode from the same document as a way to identify it.
				
				System.Security.Cryptography.MD5 hasher = System.Security.Cryptography.MD5.Create();
				// Encoding.Default is the system code page, so the same file may hash differently
				// on machines with other locales.
				byte[] buffer = hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(_input));
				
				System.Text.StringBuilder hashbuilder = new System.Text.StringBuilder();
				
				for (int i = 0; i < buffer.Length; i++)
					hashbuilder.Append(buffer[i].ToString("x2"));
				
				return hashbuilder.ToString();
			}
		}
	}
}
