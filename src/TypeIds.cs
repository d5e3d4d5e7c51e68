/*
 * Names the kinds a type can take, from primitive numbers through pointers, arrays, references and
 * modifiers.
 */
namespace Cyvora.CLRxLint {
  /// <summary>
  /// Values follow declaration order from zero, CLASS 0 to MODOPT 28, so inserting or reordering
  /// members shifts every later value.
  /// </summary>
  enum TypeIds:byte{
    CLASS,
    STRING,
    OBJECT,
    VALUETYPE,
    METHOD,
    TYPEDREF,
    VOID,
    INT8,
    INT32,
    FLOAT32,
    UINT8,
    UINT32,
    NINT,
    NFLOAT,
    CHAR,
    BOOL,
    INT16,
    INT64,
    FLOAT64,
    UINT16,
    UINT64,
    NUINT,
    VALUE_CLASS,
    POINTER,
    ARRAY,
    REFERENCE,
    PINNED,
    MODREQ,
    MODOPT
  }
}
