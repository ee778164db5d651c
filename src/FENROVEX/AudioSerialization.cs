/*
 * Builds a serializable list of audio entries, each pairing a file name with its full path,
 * appended one at a time by AddAudio.
 */
using System;
using System.Collections.Generic;

namespace FENROVEX {
	[Serializable]
	public class AudioFile {
		public string 	fileName;
		public string 	fullPath;

		public AudioFile () {}

		public AudioFile (string _name, string _path) {
			fileName = _name;
			fullPath = _path;
		}
	}

	[Serializable]
	public class AudioSerialization {
		public List<AudioFile>	files = new List<AudioFile>();

		public AudioSerialization () {
		}

		/// <summary>
		/// Appends with no duplicate check, so adding the same name twice leaves two entries.
		/// </summary>
		public void AddAudio (string fileName, string filePath) {
			files.Add(new AudioFile(fileName, filePath));
		}
	}
}
