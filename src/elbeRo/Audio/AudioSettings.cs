/*
 * Audio enums for sound category, looping behaviour and clip pick order, each starting at zero.
 */
using UnityEngine;

namespace elbeRo.Audio {
	public enum CategoryType {
		Sfx,
		Music,
		Custom
	}

	public enum LoopType {
		None,
		Clip,
		Sequence,
		SequenceLoopLast,
		SequenceRandomOrder,
		SequenceOnce
	}

	public enum PickType {
		Disabled,
		Sequence,
		Random,
		RandomNotTwice,
		LoopStartingWithFirst
	}
}
