/*
 * Integer codes for building a soft-keyboard input type: a class value sits in the low bits, a
 * variation in steps of 0x10 up to 0xE0, and flags from 0x1000 up. One of each can therefore be
 * OR-ed together without overlap, as in 1 | 0x20 | 0x4000 = 0x4021.
 */
namespace AndroidKeyboard {
    public enum KeyboardClass
    {
        TYPE_CLASS_TEXT = 1,
        TYPE_CLASS_NUMBER = 2,
        TYPE_CLASS_PHONE = 3,
        TYPE_CLASS_DATETIME = 4

    }

    /// <summary>
    /// Variations are consecutive multiples of 0x10, not separate bits, so two of them cannot be
    /// combined: URI 0x10 | EMAIL_ADDRESS 0x20 gives 0x30, which is EMAIL_SUBJECT.
    /// </summary>
    public enum TYPE_TEXT_VARIATION
    {
        TYPE_TEXT_VARIATION_NORMAL = 0,
        TYPE_TEXT_VARIATION_URI = 0x00000010,
        TYPE_TEXT_VARIATION_EMAIL_ADDRESS = 0x00000020,
         TYPE_TEXT_VARIATION_EMAIL_SUBJECT = 0x00000030,
         TYPE_TEXT_VARIATION_SHORT_MESSAGE = 0x00000040,
         TYPE_TEXT_VARIATION_LONG_MESSAGE = 0x00000050 ,
         TYPE_TEXT_VARIATION_PERSON_NAME = 0x00000060,
         TYPE_TEXT_VARIATION_POSTAL_ADDRESS = 0x00000070,
         TYPE_TEXT_VARIATION_PASSWORD = 0x00000080,
         TYPE_TEXT_VARIATION_VISIBLE_PASSWORD = 0x00000090,
         TYPE_TEXT_VARIATION_WEB_EDIT_TEXT =0x000000a0,
         TYPE_TEXT_VARIATION_FILTER = 0x000000b0,
         TYPE_TEXT_VARIATION_PHONETIC = 0x000000c0,
         TYPE_TEXT_VARIATION_WEB_EMAIL_ADDRESS = 0x000000d0,
         TYPE_TEXT_VARIATION_WEB_PASSWORD = 0x000000e0
    }

    public enum TYPE_NUMBER_FLAG
    {
        None = 0,
        TYPE_NUMBER_FLAG_SIGNED = 0x00001000,
        TYPE_NUMBER_FLAG_DECIMAL = 0x00002000,
        /// <summary>
        /// Shares value 0 with None, so turning 0 back into a name may give either member.
        /// </summary>
        TYPE_NUMBER_VARIATION_NORMAL = 0x00000000,
        TYPE_NUMBER_VARIATION_PASSWORD = 0x00000010
    }

    public enum TYPE_TEXT_FLAG
    {
        None = 0,
        TYPE_TEXT_FLAG_CAP_CHARACTERS = 0x00001000,
        TYPE_TEXT_FLAG_CAP_WORDS = 0x00002000,
        TYPE_TEXT_FLAG_CAP_SENTENCES = 0x00004000,
        TYPE_TEXT_FLAG_AUTO_CORRECT = 0x00008000,
        TYPE_TEXT_FLAG_AUTO_COMPLETE = 0x00010000,
        TYPE_TEXT_FLAG_MULTI_LINE = 0x00020000,
        TYPE_TEXT_FLAG_IME_MULTI_LINE = 0x00040000,
        TYPE_TEXT_FLAG_NO_SUGGESTIONS = 0x00080000
    }

    public enum TYPE_DATETIME_VARIATION
    {
        TYPE_DATETIME_VARIATION_NORMAL = 0x00000000,
        TYPE_DATETIME_VARIATION_DATE = 0x00000010,
        TYPE_DATETIME_VARIATION_TIME = 0x00000020
    }

    /// <summary>
    /// Plain indices 0 and 1, not bit values like the enums above.
    /// </summary>
    public enum InputAdjustType
    {	
        SOFT_INPUT_ADJUST_PAN = 0,
        SOFT_INPUT_ADJUST_RESIZE = 1
    }

}
