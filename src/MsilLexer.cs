/*
 * Turns MSIL assembler text into LexToken values one at a time, on demand of a caller that names
 * the kind of token it expects through a LexerStates value. NextToken first skips whitespace and
 * comments. It then either re-delivers a token held on the internal stack or runs one or more
 * Parse* helpers; each helper reads characters from the BufferedReader and, when it cannot form
 * its kind of token, puts back what it read so the next helper sees the same input. Reserved
 * words, directives and instruction mnemonics come from one static table filled once by the static
 * constructor, while non-decimal integers and floats are checked against generated regular
 * expressions. A line counter is advanced wherever line ends are consumed and prefixes every
 * LexerError message.
 */
using System.IO;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using Cyvora.CLRxLint.Attrs;
using Cyvora.CLRxLint.RegexGen;

namespace Cyvora.CLRxLint
{
	/// <summary>
	/// Lexical analyzer of MSIL code.
	/// </summary>
	internal class MsilLexer
	{
		/// <summary>
		/// Sentinel that reader.Read returns at end of input; it is compared against the int result
		/// of Read before any cast to char.
		/// </summary>
		private const int EOF = -1;
		/// <summary>
		/// Candidate patterns for integers that are not plain decimal digits. ParseInt accepts a
		/// token only when one of them matches the whole text, which holds when the match length
		/// equals the token length, since a match that long can only start at index 0.
		/// </summary>
		private static readonly Regex[] intRegex = { new RegexInt1(), new RegexInt2(), new RegexInt3() };
		/// <summary>
		/// Candidate patterns for floating-point literals, used by ParseFloat in the same
		/// whole-text way as intRegex, and tried only when the text contains a '.', 'e' or 'E'.
		/// </summary>
		private static readonly Regex[] floatRegex = { new RegexFloat1(), new RegexFloat2(), new RegexFloat3() };
		
		//MSIL reserved words
		private static Hashtable RESERVED_WORDS = new Hashtable(500);
		/// <summary>
		/// Runs once before the class is first used and fills RESERVED_WORDS, mapping each exact
		/// spelling to one LexToken. ParseReservedWord returns these same instances, so every
		/// occurrence of a word in the input yields the same token object. Lookup is
		/// case-sensitive: a spelling that differs in case from every key is not found and falls
		/// through to the identifier rules.
		/// </summary>
		static MsilLexer() 
		{
			// Keywords, mapped to KW_* ids; IsReservedWordToken relies on these ids, together with
			// the directive and instruction ids below, lying inside the range that starts at
			// KW_ABSTRACT.
			RESERVED_WORDS["abstract"]=new LexToken(TokIds.KW_ABSTRACT, "abstract");
			RESERVED_WORDS["algorithm"]=new LexToken(TokIds.KW_ALGORITHM, "algorithm");
			RESERVED_WORDS["alignment"]=new LexToken(TokIds.KW_ALIGNMENT, "alignment");
			RESERVED_WORDS["ansi"]=new LexToken(TokIds.KW_ANSI, "ansi");
			RESERVED_WORDS["any"]=new LexToken(TokIds.KW_ANY, "any");
			RESERVED_WORDS["array"]=new LexToken(TokIds.KW_ARRAY, "array");
			RESERVED_WORDS["as"]=new LexToken(TokIds.KW_AS, "as");
			RESERVED_WORDS["assembly"]=new LexToken(TokIds.KW_ASSEMBLY, "assembly");	
			RESERVED_WORDS["assert"]=new LexToken(TokIds.KW_ASSERT, "assert");	
			RESERVED_WORDS["at"]=new LexToken(TokIds.KW_AT, "at");
			RESERVED_WORDS["auto"]=new LexToken(TokIds.KW_AUTO, "auto");
			RESERVED_WORDS["autochar"]=new LexToken(TokIds.KW_AUTOCHAR, "autochar");
			RESERVED_WORDS["beforefieldinit"]=new LexToken(TokIds.KW_BEFOREFIELDINIT, "beforefieldinit");
			RESERVED_WORDS["blob"]=new LexToken(TokIds.KW_BLOB, "blob");
			// Keys may contain dots because ParseReservedWord keeps reading across '.', so
			// blob.object in the input is read as one word and found here whole.
			RESERVED_WORDS["blob.object"]=new LexToken(TokIds.KW_BLOB_OBJECT, "blob.object");
			RESERVED_WORDS["bool"]=new LexToken(TokIds.KW_BOOL, "bool");
			RESERVED_WORDS["boxed"]=new LexToken(TokIds.KW_BOXED, "boxed");
			RESERVED_WORDS["bstr"]=new LexToken(TokIds.KW_BSTR, "bstr");
			RESERVED_WORDS["bytearray"]=new LexToken(TokIds.KW_BYTEARRAY, "bytearray");
			RESERVED_WORDS["byvalstr"]=new LexToken(TokIds.KW_BYVALSTR, "byvalstr");
			RESERVED_WORDS["callmostderived"]=new LexToken(TokIds.KW_CALLMOSTDERIVED, "callmostderived");
			RESERVED_WORDS["carray"]=new LexToken(TokIds.KW_CARRAY, "carray");
			RESERVED_WORDS["catch"]=new LexToken(TokIds.KW_CATCH, "catch");
			RESERVED_WORDS["cdecl"]=new LexToken(TokIds.KW_CDECL, "cdecl");
			RESERVED_WORDS["cf"]=new LexToken(TokIds.KW_CF, "cf");
			RESERVED_WORDS["char"]=new LexToken(TokIds.KW_CHAR, "char");
			RESERVED_WORDS["cil"]=new LexToken(TokIds.KW_CIL, "cil");
			RESERVED_WORDS["class"]=new LexToken(TokIds.KW_CLASS, "class");
			RESERVED_WORDS["clsid"]=new LexToken(TokIds.KW_CLSID, "clsid");
			RESERVED_WORDS["compilercontrolled"]=new LexToken(TokIds.KW_COMPILERCONTROLLED, "compilercontrolled");
			RESERVED_WORDS["currency"]=new LexToken(TokIds.KW_CURRENCY, "currency");
			RESERVED_WORDS["custom"]=new LexToken(TokIds.KW_CUSTOM, "custom");
			RESERVED_WORDS["date"]=new LexToken(TokIds.KW_DATE, "date");
			RESERVED_WORDS["decimal"]=new LexToken(TokIds.KW_DECIMAL, "decimal");
			RESERVED_WORDS["default"]=new LexToken(TokIds.KW_DEFAULT, "default");
			RESERVED_WORDS["demand"]=new LexToken(TokIds.KW_DEMAND, "demand");
			RESERVED_WORDS["deny"]=new LexToken(TokIds.KW_DENY, "deny");
			RESERVED_WORDS["disablejitoptimizer"]=new LexToken(TokIds.KW_DISABLEJITOPTIMIZER, "disablejitoptimizer");
			RESERVED_WORDS["enablejittracking"]=new LexToken(TokIds.KW_ENABLEJITTRACKING, "enablejittracking");
			RESERVED_WORDS["error"]=new LexToken(TokIds.KW_ERROR, "error");
			RESERVED_WORDS["explicit"]=new LexToken(TokIds.KW_EXPLICIT, "explicit");
			RESERVED_WORDS["extends"]=new LexToken(TokIds.KW_EXTENDS, "extends");
			RESERVED_WORDS["extern"]=new LexToken(TokIds.KW_EXTERN, "extern");
			RESERVED_WORDS["false"]=new LexToken(TokIds.KW_FALSE, "false");
			RESERVED_WORDS["famandassem"]=new LexToken(TokIds.KW_FAMANDASSEM, "famandassem");
			RESERVED_WORDS["family"]=new LexToken(TokIds.KW_FAMILY, "family");
			RESERVED_WORDS["famorassem"]=new LexToken(TokIds.KW_FAMORASSEM, "famorassem");
			RESERVED_WORDS["fastcall"]=new LexToken(TokIds.KW_FASTCALL, "fastcall");
			RESERVED_WORDS["fault"]=new LexToken(TokIds.KW_FAULT, "fault");
			RESERVED_WORDS["field"]=new LexToken(TokIds.KW_FIELD, "field");
			RESERVED_WORDS["filetime"]=new LexToken(TokIds.KW_FILETIME, "filetime");
			RESERVED_WORDS["filter"]=new LexToken(TokIds.KW_FILTER, "filter");
			RESERVED_WORDS["final"]=new LexToken(TokIds.KW_FINAL, "final");
			RESERVED_WORDS["finally"]=new LexToken(TokIds.KW_FINALLY, "finally");
			RESERVED_WORDS["fixed"]=new LexToken(TokIds.KW_FIXED, "fixed");
			RESERVED_WORDS["float"]=new LexToken(TokIds.KW_FLOAT, "float");
			RESERVED_WORDS["float32"]=new LexToken(TokIds.KW_FLOAT32, "float32");
			RESERVED_WORDS["float64"]=new LexToken(TokIds.KW_FLOAT64, "float64");
			RESERVED_WORDS["forwardref"]=new LexToken(TokIds.KW_FORWARDREF, "forwardref");
			RESERVED_WORDS["fromunmanaged"]=new LexToken(TokIds.KW_FROMUNMANAGED, "fromunmanaged");
			RESERVED_WORDS["fullorigin"]=new LexToken(TokIds.KW_FULLORIGIN, "fullorigin");
			RESERVED_WORDS["handler"]=new LexToken(TokIds.KW_HANDLER, "handler");
			RESERVED_WORDS["hidebysig"]=new LexToken(TokIds.KW_HIDEBYSIG, "hidebysig");
			RESERVED_WORDS["hresult"]=new LexToken(TokIds.KW_HRESULT, "hresult");
			RESERVED_WORDS["idispatch"]=new LexToken(TokIds.KW_IDISPATCH, "idispatch");
			RESERVED_WORDS["il"]=new LexToken(TokIds.KW_IL, "il");
			RESERVED_WORDS["implements"]=new LexToken(TokIds.KW_IMPLEMENTS, "implements");
			RESERVED_WORDS["implicitcom"]=new LexToken(TokIds.KW_IMPLICITCOM, "implicitcom");
			RESERVED_WORDS["implicitres"]=new LexToken(TokIds.KW_IMPLICITRES, "implicitres");
			RESERVED_WORDS["import"]=new LexToken(TokIds.KW_IMPORT, "import");
			RESERVED_WORDS["in"]=new LexToken(TokIds.KW_IN, "in");
			RESERVED_WORDS["inf"]=new LexToken(TokIds.KW_INF, "inf");
			RESERVED_WORDS["inheritcheck"]=new LexToken(TokIds.KW_INHERITCHECK, "inheritcheck");
			RESERVED_WORDS["init"]=new LexToken(TokIds.KW_INIT, "init");
			RESERVED_WORDS["initonly"]=new LexToken(TokIds.KW_INITONLY, "initonly");
			RESERVED_WORDS["instance"]=new LexToken(TokIds.KW_INSTANCE, "instance");
			RESERVED_WORDS["int"]=new LexToken(TokIds.KW_INT, "int");
			RESERVED_WORDS["int16"]=new LexToken(TokIds.KW_INT16, "int16");
			RESERVED_WORDS["int32"]=new LexToken(TokIds.KW_INT32, "int32");
			RESERVED_WORDS["int64"]=new LexToken(TokIds.KW_INT64, "int64");
			RESERVED_WORDS["int8"]=new LexToken(TokIds.KW_INT8, "int8");
			RESERVED_WORDS["interface"]=new LexToken(TokIds.KW_INTERFACE, "interface");
			RESERVED_WORDS["internalcall"]=new LexToken(TokIds.KW_INTERNALCALL, "internalcall");
			RESERVED_WORDS["iunknown"]=new LexToken(TokIds.KW_IUNKNOWN, "iunknown");
			RESERVED_WORDS["java"]=new LexToken(TokIds.KW_JAVA, "java");
			RESERVED_WORDS["lasterr"]=new LexToken(TokIds.KW_LASTERR, "lasterr");
			RESERVED_WORDS["lateinit"]=new LexToken(TokIds.KW_LATEINIT, "lateinit");
			RESERVED_WORDS["lcid"]=new LexToken(TokIds.KW_LCID, "lcid");
			RESERVED_WORDS["linkcheck"]=new LexToken(TokIds.KW_LINKCHECK, "linkcheck");
			RESERVED_WORDS["literal"]=new LexToken(TokIds.KW_LITERAL, "literal");
			RESERVED_WORDS["lpstr"]=new LexToken(TokIds.KW_LPSTR, "lpstr");
			RESERVED_WORDS["lpstruct"]=new LexToken(TokIds.KW_LPSTRUCT, "lpstruct");
			RESERVED_WORDS["lptstr"]=new LexToken(TokIds.KW_LPTSTR, "lptstr");
			RESERVED_WORDS["lpvoid"]=new LexToken(TokIds.KW_LPVOID, "lpvoid");
			RESERVED_WORDS["lpwstr"]=new LexToken(TokIds.KW_LPWSTR, "lpwstr");
			RESERVED_WORDS["managed"]=new LexToken(TokIds.KW_MANAGED, "managed");
			RESERVED_WORDS["marshal"]=new LexToken(TokIds.KW_MARSHAL, "marshal");
			RESERVED_WORDS["method"]=new LexToken(TokIds.KW_METHOD, "method");
			RESERVED_WORDS["modopt"]=new LexToken(TokIds.KW_MODOPT, "modopt");
			RESERVED_WORDS["modreq"]=new LexToken(TokIds.KW_MODREQ, "modreq");
			RESERVED_WORDS["nan"]=new LexToken(TokIds.KW_NAN, "nan");
			RESERVED_WORDS["native"]=new LexToken(TokIds.KW_NATIVE, "native");
			RESERVED_WORDS["nested"]=new LexToken(TokIds.KW_NESTED, "nested");
			RESERVED_WORDS["newslot"]=new LexToken(TokIds.KW_NEWSLOT, "newslot");
			RESERVED_WORDS["noappdomain"]=new LexToken(TokIds.KW_NOAPPDOMAIN, "noappdomain");
			RESERVED_WORDS["noinlining"]=new LexToken(TokIds.KW_NOINLINING, "noinlining");
			RESERVED_WORDS["nomachine"]=new LexToken(TokIds.KW_NOMACHINE, "nomachine");
			RESERVED_WORDS["nomangle"]=new LexToken(TokIds.KW_NOMANGLE, "nomangle");
			RESERVED_WORDS["nometadata"]=new LexToken(TokIds.KW_NOMETADATA, "nometadata");
			RESERVED_WORDS["noncasdemand"]=new LexToken(TokIds.KW_NONCASDEMAND, "noncasdemand");
			RESERVED_WORDS["noncasinheritance"]=new LexToken(TokIds.KW_NONCASINHERITANCE, "noncasinheritance");
			RESERVED_WORDS["noncaslinkdemand"]=new LexToken(TokIds.KW_NONCASLINKDEMAND, "noncaslinkdemand");
			RESERVED_WORDS["noprocess"]=new LexToken(TokIds.KW_NOPROCESS, "noprocess");
			// Underscores are also accepted inside a word by ParseReservedWord, so this key can be
			// matched as written.
			RESERVED_WORDS["not_in_gc_heap"]=new LexToken(TokIds.KW_NOT_IN_GC_HEAP, "not_in_gc_heap");
			RESERVED_WORDS["notserialized"]=new LexToken(TokIds.KW_NOTSERIALIZED, "notserialized");
			RESERVED_WORDS["null"]=new LexToken(TokIds.KW_NULL, "null");
			RESERVED_WORDS["object"]=new LexToken(TokIds.KW_OBJECT, "object");
			RESERVED_WORDS["objectref"]=new LexToken(TokIds.KW_OBJECTREF, "objectref");
			RESERVED_WORDS["ole"]=new LexToken(TokIds.KW_OLE, "ole");
			RESERVED_WORDS["opt"]=new LexToken(TokIds.KW_OPT, "opt");
			RESERVED_WORDS["optil"]=new LexToken(TokIds.KW_OPTIL, "optil");
			RESERVED_WORDS["out"]=new LexToken(TokIds.KW_OUT, "out");
			RESERVED_WORDS["permitonly"]=new LexToken(TokIds.KW_PERMITONLY, "permitonly");
			RESERVED_WORDS["pinned"]=new LexToken(TokIds.KW_PINNED, "pinned");
			RESERVED_WORDS["pinvokeimpl"]=new LexToken(TokIds.KW_PINVOKEIMPL, "pinvokeimpl");
			RESERVED_WORDS["prejitdeny"]=new LexToken(TokIds.KW_PREJITDENY, "prejitdeny");
			RESERVED_WORDS["prejitgrant"]=new LexToken(TokIds.KW_PREJITGRANT, "prejitgrant");
			RESERVED_WORDS["preservesig"]=new LexToken(TokIds.KW_PRESERVESIG, "preservesig");
			RESERVED_WORDS["private"]=new LexToken(TokIds.KW_PRIVATE, "private");
			RESERVED_WORDS["privatescope"]=new LexToken(TokIds.KW_PRIVATESCOPE, "privatescope");
			RESERVED_WORDS["public"]=new LexToken(TokIds.KW_PUBLIC, "public");
			RESERVED_WORDS["publickey"]=new LexToken(TokIds.KW_PUBLICKEY, "publickey");
			RESERVED_WORDS["readonly"]=new LexToken(TokIds.KW_READONLY, "readonly");
			RESERVED_WORDS["record"]=new LexToken(TokIds.KW_RECORD, "record");
			RESERVED_WORDS["reqmin"]=new LexToken(TokIds.KW_REQMIN, "reqmin");
			RESERVED_WORDS["reqopt"]=new LexToken(TokIds.KW_REQOPT, "reqopt");
			RESERVED_WORDS["reqrefuse"]=new LexToken(TokIds.KW_REQREFUSE, "reqrefuse");
			RESERVED_WORDS["reqsecobj"]=new LexToken(TokIds.KW_REQSECOBJ, "reqsecobj");
			RESERVED_WORDS["request"]=new LexToken(TokIds.KW_REQUEST, "request");
			RESERVED_WORDS["retval"]=new LexToken(TokIds.KW_RETVAL, "retval");
			RESERVED_WORDS["rtspecialname"]=new LexToken(TokIds.KW_RTSPECIALNAME, "rtspecialname");
			RESERVED_WORDS["runtime"]=new LexToken(TokIds.KW_RUNTIME, "runtime");
			RESERVED_WORDS["safearray"]=new LexToken(TokIds.KW_SAFEARRAY, "safearray");
			RESERVED_WORDS["sealed"]=new LexToken(TokIds.KW_SEALED, "sealed");
			RESERVED_WORDS["sequential"]=new LexToken(TokIds.KW_SEQUENTIAL, "sequential");
			RESERVED_WORDS["serializable"]=new LexToken(TokIds.KW_SERIALIZABLE, "serializable");
			RESERVED_WORDS["specialname"]=new LexToken(TokIds.KW_SPECIALNAME, "specialname");
			RESERVED_WORDS["static"]=new LexToken(TokIds.KW_STATIC, "static");
			RESERVED_WORDS["stdcall"]=new LexToken(TokIds.KW_STDCALL, "stdcall");
			RESERVED_WORDS["storage"]=new LexToken(TokIds.KW_STORAGE, "storage");
			RESERVED_WORDS["stored_object"]=new LexToken(TokIds.KW_STORED_OBJECT, "stored_object");
			RESERVED_WORDS["stream"]=new LexToken(TokIds.KW_STREAM, "stream");
			RESERVED_WORDS["streamed_object"]=new LexToken(TokIds.KW_STREAMED_OBJECT, "streamed_object");
			RESERVED_WORDS["string"]=new LexToken(TokIds.KW_STRING, "string");
			RESERVED_WORDS["struct"]=new LexToken(TokIds.KW_STRUCT, "struct");
			RESERVED_WORDS["synchronized"]=new LexToken(TokIds.KW_SYNCHRONIZED, "synchronized");
			RESERVED_WORDS["syschar"]=new LexToken(TokIds.KW_SYSCHAR, "syschar");
			RESERVED_WORDS["sysstring"]=new LexToken(TokIds.KW_SYSSTRING, "sysstring");
			RESERVED_WORDS["tbstr"]=new LexToken(TokIds.KW_TBSTR, "tbstr");
			RESERVED_WORDS["thiscall"]=new LexToken(TokIds.KW_THISCALL, "thiscall");
			RESERVED_WORDS["tls"]=new LexToken(TokIds.KW_TLS, "tls");
			RESERVED_WORDS["to"]=new LexToken(TokIds.KW_TO, "to");
			RESERVED_WORDS["true"]=new LexToken(TokIds.KW_TRUE, "true");
			RESERVED_WORDS["typedref"]=new LexToken(TokIds.KW_TYPEDREF, "typedref");
			RESERVED_WORDS["unicode"]=new LexToken(TokIds.KW_UNICODE, "unicode");
			RESERVED_WORDS["unmanaged"]=new LexToken(TokIds.KW_UNMANAGED, "unmanaged");
			RESERVED_WORDS["unmanagedexp"]=new LexToken(TokIds.KW_UNMANAGEDEXP, "unmanagedexp");
			RESERVED_WORDS["unsigned"]=new LexToken(TokIds.KW_UNSIGNED, "unsigned");
			RESERVED_WORDS["userdefined"]=new LexToken(TokIds.KW_USERDEFINED, "userdefined");
			RESERVED_WORDS["value"]=new LexToken(TokIds.KW_VALUE, "value");
			RESERVED_WORDS["valuetype"]=new LexToken(TokIds.KW_VALUETYPE, "valuetype");
			RESERVED_WORDS["vararg"]=new LexToken(TokIds.KW_VARARG, "vararg");
			RESERVED_WORDS["variant"]=new LexToken(TokIds.KW_VARIANT, "variant");
			RESERVED_WORDS["vector"]=new LexToken(TokIds.KW_VECTOR, "vector");
			RESERVED_WORDS["virtual"]=new LexToken(TokIds.KW_VIRTUAL, "virtual");
			RESERVED_WORDS["void"]=new LexToken(TokIds.KW_VOID, "void");
			RESERVED_WORDS["wchar"]=new LexToken(TokIds.KW_WCHAR, "wchar");
			RESERVED_WORDS["winapi"]=new LexToken(TokIds.KW_WINAPI, "winapi");
			RESERVED_WORDS["with"]=new LexToken(TokIds.KW_WITH, "with");
			RESERVED_WORDS["enum"]=new LexToken(TokIds.KW_ENUM, "enum");
			RESERVED_WORDS["nullref"]=new LexToken(TokIds.KW_NULLREF, "nullref");
			RESERVED_WORDS["unaligned"]=new LexToken(TokIds.KW_UNALIGNED, "unaligned");
			// Directives, keyed with their leading dot; ParseReservedWord accepts '.' as the first
			// character, so a directive is read and looked up with the dot included.
			RESERVED_WORDS[".addon"]=new LexToken(TokIds.DIR_ADDON, ".addon");
			RESERVED_WORDS[".algorithm"]=new LexToken(TokIds.DIR_ALGORITHM, ".algorithm");
			RESERVED_WORDS[".assembly"]=new LexToken(TokIds.DIR_ASSEMBLY, ".assembly");
			RESERVED_WORDS[".backing"]=new LexToken(TokIds.DIR_BACKING, ".backing");
			RESERVED_WORDS[".blob"]=new LexToken(TokIds.DIR_BLOB, ".blob");
			RESERVED_WORDS[".capability"]=new LexToken(TokIds.DIR_CAPABILITY, ".capability");
			RESERVED_WORDS[".cctor"]=new LexToken(TokIds.DIR_CCTOR, ".cctor");
			RESERVED_WORDS[".class"]=new LexToken(TokIds.DIR_CLASS, ".class");
			RESERVED_WORDS[".comtype"]=new LexToken(TokIds.DIR_COMTYPE, ".comtype");
			RESERVED_WORDS[".config"]=new LexToken(TokIds.DIR_CONFIG, ".config");
			RESERVED_WORDS[".corflags"]=new LexToken(TokIds.DIR_CORFLAGS, ".corflags");
			RESERVED_WORDS[".ctor"]=new LexToken(TokIds.DIR_CTOR, ".ctor");
			RESERVED_WORDS[".custom"]=new LexToken(TokIds.DIR_CUSTOM, ".custom");
			RESERVED_WORDS[".data"]=new LexToken(TokIds.DIR_DATA, ".data");
			RESERVED_WORDS[".emitbyte"]=new LexToken(TokIds.DIR_EMITBYTE, ".emitbyte");
			RESERVED_WORDS[".entrypoint"]=new LexToken(TokIds.DIR_ENTRYPOINT, ".entrypoint");
			RESERVED_WORDS[".event"]=new LexToken(TokIds.DIR_EVENT, ".event");
			RESERVED_WORDS[".exeloc"]=new LexToken(TokIds.DIR_EXELOC, ".exeloc");
			RESERVED_WORDS[".export"]=new LexToken(TokIds.DIR_EXPORT, ".export");
			RESERVED_WORDS[".field"]=new LexToken(TokIds.DIR_FIELD, ".field");
			RESERVED_WORDS[".file"]=new LexToken(TokIds.DIR_FILE, ".file");
			RESERVED_WORDS[".fire"]=new LexToken(TokIds.DIR_FIRE, ".fire");
			RESERVED_WORDS[".get"]=new LexToken(TokIds.DIR_GET, ".get");
			RESERVED_WORDS[".hash"]=new LexToken(TokIds.DIR_HASH, ".hash");
			RESERVED_WORDS[".imagebase"]=new LexToken(TokIds.DIR_IMAGEBASE, ".imagebase");
			RESERVED_WORDS[".implicitcom"]=new LexToken(TokIds.DIR_IMPLICITCOM, ".implicitcom");
			RESERVED_WORDS[".library"]=new LexToken(TokIds.DIR_LIBRARY, ".library");
			RESERVED_WORDS[".line"]=new LexToken(TokIds.DIR_LINE, ".line");
			// The only key that starts with '#': ParseReservedWord accepts '#' only as the first
			// character of a word, so #line is read whole, while a '#' later in a word ends it.
			RESERVED_WORDS["#line"]=new LexToken(TokIds.DIR_LINE_SHARP, "#line");
			RESERVED_WORDS[".locale"]=new LexToken(TokIds.DIR_LOCALE, ".locale");
			RESERVED_WORDS[".locals"]=new LexToken(TokIds.DIR_LOCALS, ".locals");
			RESERVED_WORDS[".manifestres"]=new LexToken(TokIds.DIR_MANIFESTRES, ".manifestres");
			RESERVED_WORDS[".maxstack"]=new LexToken(TokIds.DIR_MAXSTACK, ".maxstack");
			RESERVED_WORDS[".method"]=new LexToken(TokIds.DIR_METHOD, ".method");
			RESERVED_WORDS[".mime"]=new LexToken(TokIds.DIR_MIME, ".mime");
			RESERVED_WORDS[".module"]=new LexToken(TokIds.DIR_MODULE, ".module");
			RESERVED_WORDS[".mresource"]=new LexToken(TokIds.DIR_MRESOURCE, ".mresource");
			RESERVED_WORDS[".namespace"]=new LexToken(TokIds.DIR_NAMESPACE, ".namespace");
			RESERVED_WORDS[".originator"]=new LexToken(TokIds.DIR_ORIGINATOR, ".originator");
			RESERVED_WORDS[".os"]=new LexToken(TokIds.DIR_OS, ".os");
			RESERVED_WORDS[".other"]=new LexToken(TokIds.DIR_OTHER, ".other");
			RESERVED_WORDS[".override"]=new LexToken(TokIds.DIR_OVERRIDE, ".override");
			RESERVED_WORDS[".pack"]=new LexToken(TokIds.DIR_PACK, ".pack");
			RESERVED_WORDS[".param"]=new LexToken(TokIds.DIR_PARAM, ".param");
			RESERVED_WORDS[".permission"]=new LexToken(TokIds.DIR_PERMISSION, ".permission");
			RESERVED_WORDS[".permissionset"]=new LexToken(TokIds.DIR_PERMISSIONSET, ".permissionset");
			RESERVED_WORDS[".processor"]=new LexToken(TokIds.DIR_PROCESSOR, ".processor");
			RESERVED_WORDS[".property"]=new LexToken(TokIds.DIR_PROPERTY, ".property");
			RESERVED_WORDS[".publickey"]=new LexToken(TokIds.DIR_PUBLICKEY, ".publickey");
			RESERVED_WORDS[".publickeytoken"]=new LexToken(TokIds.DIR_PUBLICKEYTOKEN, ".publickeytoken");
			RESERVED_WORDS[".removeon"]=new LexToken(TokIds.DIR_REMOVEON, ".removeon");
			RESERVED_WORDS[".set"]=new LexToken(TokIds.DIR_SET, ".set");
			RESERVED_WORDS[".size"]=new LexToken(TokIds.DIR_SIZE, ".size");
			RESERVED_WORDS[".subsystem"]=new LexToken(TokIds.DIR_SUBSYSTEM, ".subsystem");
			RESERVED_WORDS[".title"]=new LexToken(TokIds.DIR_TITLE, ".title");
			RESERVED_WORDS[".try"]=new LexToken(TokIds.DIR_TRY, ".try");
			RESERVED_WORDS[".ver"]=new LexToken(TokIds.DIR_VER, ".ver");
			RESERVED_WORDS[".vtable"]=new LexToken(TokIds.DIR_VTABLE, ".vtable");
			RESERVED_WORDS[".vtentry"]=new LexToken(TokIds.DIR_VTENTRY, ".vtentry");
			RESERVED_WORDS[".vtpfixup"]=new LexToken(TokIds.DIR_VTPFIXUP, ".vtpfixup");
			RESERVED_WORDS[".zeroinit"]=new LexToken(TokIds.DIR_ZEROINIT, ".zeroinit");
			RESERVED_WORDS[".language"]=new LexToken(TokIds.DIR_LANGUAGE, ".language");
			// Instruction mnemonics, mapped to INSTR_* ids; dotted forms such as add.ovf.un are
			// single keys, read in one piece because '.' does not end a word.
			RESERVED_WORDS["add"]=new LexToken(TokIds.INSTR_ADD, "add");
			RESERVED_WORDS["add.ovf"]=new LexToken(TokIds.INSTR_ADD_OVF, "add.ovf");
			RESERVED_WORDS["add.ovf.un"]=new LexToken(TokIds.INSTR_ADD_OVF_UN, "add.ovf.un");
			RESERVED_WORDS["and"]=new LexToken(TokIds.INSTR_AND, "and");
			RESERVED_WORDS["ann.call"]=new LexToken(TokIds.INSTR_ANN_CALL, "ann.call");
			RESERVED_WORDS["ann.catch"]=new LexToken(TokIds.INSTR_ANN_CATCH, "ann.catch");
			RESERVED_WORDS["ann.data"]=new LexToken(TokIds.INSTR_ANN_DATA, "ann.data");
			RESERVED_WORDS["ann.data.s"]=new LexToken(TokIds.INSTR_ANN_DATA_S, "ann.data.s");
			RESERVED_WORDS["ann.dead"]=new LexToken(TokIds.INSTR_ANN_DEAD, "ann.dead");
			RESERVED_WORDS["ann.def"]=new LexToken(TokIds.INSTR_ANN_DEF, "ann.def");
			RESERVED_WORDS["ann.hoisted"]=new LexToken(TokIds.INSTR_ANN_HOISTED, "ann.hoisted");
			RESERVED_WORDS["ann.hoisted.call"]=new LexToken(TokIds.INSTR_ANN_HOISTED_CALL, "ann.hoisted.call");
			RESERVED_WORDS["ann.lab"]=new LexToken(TokIds.INSTR_ANN_LAB, "ann.lab");
			RESERVED_WORDS["ann.live"]=new LexToken(TokIds.INSTR_ANN_LIVE, "ann.live");
			RESERVED_WORDS["ann.phi"]=new LexToken(TokIds.INSTR_ANN_PHI, "ann.phi");
			RESERVED_WORDS["ann.ref"]=new LexToken(TokIds.INSTR_ANN_REF, "ann.ref");
			RESERVED_WORDS["ann.ref.s"]=new LexToken(TokIds.INSTR_ANN_REF_S, "ann.ref.s");
			RESERVED_WORDS["arglist"]=new LexToken(TokIds.INSTR_ARGLIST, "arglist");
			RESERVED_WORDS["beq"]=new LexToken(TokIds.INSTR_BEQ, "beq");
			RESERVED_WORDS["beq.s"]=new LexToken(TokIds.INSTR_BEQ_S, "beq.s");
			RESERVED_WORDS["bge"]=new LexToken(TokIds.INSTR_BGE, "bge");
			RESERVED_WORDS["bge.s"]=new LexToken(TokIds.INSTR_BGE_S, "bge.s");
			RESERVED_WORDS["bge.un"]=new LexToken(TokIds.INSTR_BGE_UN, "bge.un");
			RESERVED_WORDS["bge.un.s"]=new LexToken(TokIds.INSTR_BGE_UN_S, "bge.un.s");
			RESERVED_WORDS["bgt"]=new LexToken(TokIds.INSTR_BGT, "bgt");
			RESERVED_WORDS["bgt.s"]=new LexToken(TokIds.INSTR_BGT_S, "bgt.s");
			RESERVED_WORDS["bgt.un"]=new LexToken(TokIds.INSTR_BGT_UN, "bgt.un");
			RESERVED_WORDS["bgt.un.s"]=new LexToken(TokIds.INSTR_BGT_UN_S, "bgt.un.s");
			RESERVED_WORDS["ble"]=new LexToken(TokIds.INSTR_BLE, "ble");
			RESERVED_WORDS["ble.s"]=new LexToken(TokIds.INSTR_BLE_S, "ble.s");
			RESERVED_WORDS["ble.un"]=new LexToken(TokIds.INSTR_BLE_UN, "ble.un");
			RESERVED_WORDS["ble.un.s"]=new LexToken(TokIds.INSTR_BLE_UN_S, "ble.un.s");
			RESERVED_WORDS["blt"]=new LexToken(TokIds.INSTR_BLT, "blt");
			RESERVED_WORDS["blt.s"]=new LexToken(TokIds.INSTR_BLT_S, "blt.s");
			RESERVED_WORDS["blt.un"]=new LexToken(TokIds.INSTR_BLT_UN, "blt.un");
			RESERVED_WORDS["blt.un.s"]=new LexToken(TokIds.INSTR_BLT_UN_S, "blt.un.s");
			RESERVED_WORDS["bne.un"]=new LexToken(TokIds.INSTR_BNE_UN, "bne.un");
			RESERVED_WORDS["bne.un.s"]=new LexToken(TokIds.INSTR_BNE_UN_S, "bne.un.s");
			RESERVED_WORDS["box"]=new LexToken(TokIds.INSTR_BOX, "box");
			RESERVED_WORDS["box.old"]=new LexToken(TokIds.INSTR_BOX_OLD, "box.old");
			RESERVED_WORDS["br"]=new LexToken(TokIds.INSTR_BR, "br");
			RESERVED_WORDS["break"]=new LexToken(TokIds.INSTR_BREAK, "break");
			RESERVED_WORDS["brfalse"]=new LexToken(TokIds.INSTR_BRFALSE, "brfalse");
			RESERVED_WORDS["brfalse.s"]=new LexToken(TokIds.INSTR_BRFALSE_S, "brfalse.s");
			RESERVED_WORDS["brinst"]=new LexToken(TokIds.INSTR_BRINST, "brinst");
			RESERVED_WORDS["brinst.s"]=new LexToken(TokIds.INSTR_BRINST_S, "brinst.s");
			RESERVED_WORDS["brnull"]=new LexToken(TokIds.INSTR_BRNULL, "brnull");
			RESERVED_WORDS["brnull.s"]=new LexToken(TokIds.INSTR_BRNULL_S, "brnull.s");
			RESERVED_WORDS["br.s"]=new LexToken(TokIds.INSTR_BR_S, "br.s");
			RESERVED_WORDS["brtrue"]=new LexToken(TokIds.INSTR_BRTRUE, "brtrue");
			RESERVED_WORDS["brtrue.s"]=new LexToken(TokIds.INSTR_BRTRUE_S, "brtrue.s");
			RESERVED_WORDS["brzero"]=new LexToken(TokIds.INSTR_BRZERO, "brzero");
			RESERVED_WORDS["brzero.s"]=new LexToken(TokIds.INSTR_BRZERO_S, "brzero.s");
			RESERVED_WORDS["call"]=new LexToken(TokIds.INSTR_CALL, "call");
			RESERVED_WORDS["calli"]=new LexToken(TokIds.INSTR_CALLI, "calli");
			RESERVED_WORDS["callvirt"]=new LexToken(TokIds.INSTR_CALLVIRT, "callvirt");
			RESERVED_WORDS["castclass"]=new LexToken(TokIds.INSTR_CASTCLASS, "castclass");
			RESERVED_WORDS["ceq"]=new LexToken(TokIds.INSTR_CEQ, "ceq");
			RESERVED_WORDS["cgt"]=new LexToken(TokIds.INSTR_CGT, "cgt");
			RESERVED_WORDS["cgt.un"]=new LexToken(TokIds.INSTR_CGT_UN, "cgt.un");
			RESERVED_WORDS["ckfinite"]=new LexToken(TokIds.INSTR_CKFINITE, "ckfinite");
			RESERVED_WORDS["clt"]=new LexToken(TokIds.INSTR_CLT, "clt");
			RESERVED_WORDS["clt.un"]=new LexToken(TokIds.INSTR_CLT_UN, "clt.un");
			RESERVED_WORDS["conv.i"]=new LexToken(TokIds.INSTR_CONV_I, "conv.i");
			RESERVED_WORDS["conv.i1"]=new LexToken(TokIds.INSTR_CONV_I1, "conv.i1");
			RESERVED_WORDS["conv.i2"]=new LexToken(TokIds.INSTR_CONV_I2, "conv.i2");
			RESERVED_WORDS["conv.i4"]=new LexToken(TokIds.INSTR_CONV_I4, "conv.i4");
			RESERVED_WORDS["conv.i8"]=new LexToken(TokIds.INSTR_CONV_I8, "conv.i8");
			RESERVED_WORDS["conv.ovf.i"]=new LexToken(TokIds.INSTR_CONV_OVF_I, "conv.ovf.i");
			RESERVED_WORDS["conv.ovf.i1"]=new LexToken(TokIds.INSTR_CONV_OVF_I1, "conv.ovf.i1");
			RESERVED_WORDS["conv.ovf.i1.un"]=new LexToken(TokIds.INSTR_CONV_OVF_I1_UN, "conv.ovf.i1.un");
			RESERVED_WORDS["conv.ovf.i2"]=new LexToken(TokIds.INSTR_CONV_OVF_I2, "conv.ovf.i2");
			RESERVED_WORDS["conv.ovf.i2.un"]=new LexToken(TokIds.INSTR_CONV_OVF_I2_UN, "conv.ovf.i2.un");
			RESERVED_WORDS["conv.ovf.i4"]=new LexToken(TokIds.INSTR_CONV_OVF_I4, "conv.ovf.i4");
			RESERVED_WORDS["conv.ovf.i4.un"]=new LexToken(TokIds.INSTR_CONV_OVF_I4_UN, "conv.ovf.i4.un");
			RESERVED_WORDS["conv.ovf.i8"]=new LexToken(TokIds.INSTR_CONV_OVF_I8, "conv.ovf.i8");
			RESERVED_WORDS["conv.ovf.i8.un"]=new LexToken(TokIds.INSTR_CONV_OVF_I8_UN, "conv.ovf.i8.un");
			RESERVED_WORDS["conv.ovf.i.un"]=new LexToken(TokIds.INSTR_CONV_OVF_I_UN, "conv.ovf.i.un");
			RESERVED_WORDS["conv.ovf.u"]=new LexToken(TokIds.INSTR_CONV_OVF_U, "conv.ovf.u");
			RESERVED_WORDS["conv.ovf.u1"]=new LexToken(TokIds.INSTR_CONV_OVF_U1, "conv.ovf.u1");
			RESERVED_WORDS["conv.ovf.u1.un"]=new LexToken(TokIds.INSTR_CONV_OVF_U1_UN, "conv.ovf.u1.un");
			RESERVED_WORDS["conv.ovf.u2"]=new LexToken(TokIds.INSTR_CONV_OVF_U2, "conv.ovf.u2");
			RESERVED_WORDS["conv.ovf.u2.un"]=new LexToken(TokIds.INSTR_CONV_OVF_U2_UN, "conv.ovf.u2.un");
			RESERVED_WORDS["conv.ovf.u4"]=new LexToken(TokIds.INSTR_CONV_OVF_U4, "conv.ovf.u4");
			RESERVED_WORDS["conv.ovf.u4.un"]=new LexToken(TokIds.INSTR_CONV_OVF_U4_UN, "conv.ovf.u4.un");
			RESERVED_WORDS["conv.ovf.u8"]=new LexToken(TokIds.INSTR_CONV_OVF_U8, "conv.ovf.u8");
			RESERVED_WORDS["conv.ovf.u8.un"]=new LexToken(TokIds.INSTR_CONV_OVF_U8_UN, "conv.ovf.u8.un");
			RESERVED_WORDS["conv.ovf.u.un"]=new LexToken(TokIds.INSTR_CONV_OVF_U_UN, "conv.ovf.u.un");
			RESERVED_WORDS["conv.r4"]=new LexToken(TokIds.INSTR_CONV_R4, "conv.r4");
			RESERVED_WORDS["conv.r8"]=new LexToken(TokIds.INSTR_CONV_R8, "conv.r8");
			RESERVED_WORDS["conv.r.un"]=new LexToken(TokIds.INSTR_CONV_R_UN, "conv.r.un");
			RESERVED_WORDS["conv.u"]=new LexToken(TokIds.INSTR_CONV_U, "conv.u");
			RESERVED_WORDS["conv.u1"]=new LexToken(TokIds.INSTR_CONV_U1, "conv.u1");
			RESERVED_WORDS["conv.u2"]=new LexToken(TokIds.INSTR_CONV_U2, "conv.u2");
			RESERVED_WORDS["conv.u4"]=new LexToken(TokIds.INSTR_CONV_U4, "conv.u4");
			RESERVED_WORDS["conv.u8"]=new LexToken(TokIds.INSTR_CONV_U8, "conv.u8");
			RESERVED_WORDS["cpblk"]=new LexToken(TokIds.INSTR_CPBLK, "cpblk");
			RESERVED_WORDS["cpobj"]=new LexToken(TokIds.INSTR_CPOBJ, "cpobj");
			RESERVED_WORDS["div"]=new LexToken(TokIds.INSTR_DIV, "div");
			RESERVED_WORDS["div.un"]=new LexToken(TokIds.INSTR_DIV_UN, "div.un");
			RESERVED_WORDS["dup"]=new LexToken(TokIds.INSTR_DUP, "dup");
			RESERVED_WORDS["endfault"]=new LexToken(TokIds.INSTR_ENDFAULT, "endfault");
			RESERVED_WORDS["endfilter"]=new LexToken(TokIds.INSTR_ENDFILTER, "endfilter");
			RESERVED_WORDS["endfinally"]=new LexToken(TokIds.INSTR_ENDFINALLY, "endfinally");
			RESERVED_WORDS["initblk"]=new LexToken(TokIds.INSTR_INITBLK, "initblk");
			RESERVED_WORDS["initobj"]=new LexToken(TokIds.INSTR_INITOBJ, "initobj");
			RESERVED_WORDS["isinst"]=new LexToken(TokIds.INSTR_ISINST, "isinst");
			RESERVED_WORDS["jmp"]=new LexToken(TokIds.INSTR_JMP, "jmp");
			RESERVED_WORDS["jmpi"]=new LexToken(TokIds.INSTR_JMPI, "jmpi");
			RESERVED_WORDS["ldarg"]=new LexToken(TokIds.INSTR_LDARG, "ldarg");
			RESERVED_WORDS["ldarg.0"]=new LexToken(TokIds.INSTR_LDARG_0, "ldarg.0");
			RESERVED_WORDS["ldarg.1"]=new LexToken(TokIds.INSTR_LDARG_1, "ldarg.1");
			RESERVED_WORDS["ldarg.2"]=new LexToken(TokIds.INSTR_LDARG_2, "ldarg.2");
			RESERVED_WORDS["ldarg.3"]=new LexToken(TokIds.INSTR_LDARG_3, "ldarg.3");
			RESERVED_WORDS["ldarga"]=new LexToken(TokIds.INSTR_LDARGA, "ldarga");
			RESERVED_WORDS["ldarga.s"]=new LexToken(TokIds.INSTR_LDARGA_S, "ldarga.s");
			RESERVED_WORDS["ldarg.s"]=new LexToken(TokIds.INSTR_LDARG_S, "ldarg.s");
			RESERVED_WORDS["ldc.i4"]=new LexToken(TokIds.INSTR_LDC_I4, "ldc.i4");
			RESERVED_WORDS["ldc.i4.0"]=new LexToken(TokIds.INSTR_LDC_I4_0, "ldc.i4.0");
			RESERVED_WORDS["ldc.i4.1"]=new LexToken(TokIds.INSTR_LDC_I4_1, "ldc.i4.1");
			RESERVED_WORDS["ldc.i4.2"]=new LexToken(TokIds.INSTR_LDC_I4_2, "ldc.i4.2");
			RESERVED_WORDS["ldc.i4.3"]=new LexToken(TokIds.INSTR_LDC_I4_3, "ldc.i4.3");
			RESERVED_WORDS["ldc.i4.4"]=new LexToken(TokIds.INSTR_LDC_I4_4, "ldc.i4.4");
			RESERVED_WORDS["ldc.i4.5"]=new LexToken(TokIds.INSTR_LDC_I4_5, "ldc.i4.5");
			RESERVED_WORDS["ldc.i4.6"]=new LexToken(TokIds.INSTR_LDC_I4_6, "ldc.i4.6");
			RESERVED_WORDS["ldc.i4.7"]=new LexToken(TokIds.INSTR_LDC_I4_7, "ldc.i4.7");
			RESERVED_WORDS["ldc.i4.8"]=new LexToken(TokIds.INSTR_LDC_I4_8, "ldc.i4.8");
			// Both spellings of the minus-one form are listed because the lookup is
			// case-sensitive; they map to the same id, so the parser cannot tell them apart.
			RESERVED_WORDS["ldc.i4.m1"]=new LexToken(TokIds.INSTR_LDC_I4_M1, "ldc.i4.m1");
			RESERVED_WORDS["ldc.i4.M1"]=new LexToken(TokIds.INSTR_LDC_I4_M1, "ldc.i4.M1");
			RESERVED_WORDS["ldc.i4.s"]=new LexToken(TokIds.INSTR_LDC_I4_S, "ldc.i4.s");
			RESERVED_WORDS["ldc.i8"]=new LexToken(TokIds.INSTR_LDC_I8, "ldc.i8");
			RESERVED_WORDS["ldc.r4"]=new LexToken(TokIds.INSTR_LDC_R4, "ldc.r4");
			RESERVED_WORDS["ldc.r8"]=new LexToken(TokIds.INSTR_LDC_R8, "ldc.r8");
			RESERVED_WORDS["ldelema"]=new LexToken(TokIds.INSTR_LDELEMA, "ldelema");
			RESERVED_WORDS["ldelem.i"]=new LexToken(TokIds.INSTR_LDELEM_I, "ldelem.i");
			RESERVED_WORDS["ldelem.i1"]=new LexToken(TokIds.INSTR_LDELEM_I1, "ldelem.i1");
			RESERVED_WORDS["ldelem.i2"]=new LexToken(TokIds.INSTR_LDELEM_I2, "ldelem.i2");
			RESERVED_WORDS["ldelem.i4"]=new LexToken(TokIds.INSTR_LDELEM_I4, "ldelem.i4");
			RESERVED_WORDS["ldelem.i8"]=new LexToken(TokIds.INSTR_LDELEM_I8, "ldelem.i8");
			RESERVED_WORDS["ldelem.r4"]=new LexToken(TokIds.INSTR_LDELEM_R4, "ldelem.r4");
			RESERVED_WORDS["ldelem.r8"]=new LexToken(TokIds.INSTR_LDELEM_R8, "ldelem.r8");
			RESERVED_WORDS["ldelem.ref"]=new LexToken(TokIds.INSTR_LDELEM_REF, "ldelem.ref");
			RESERVED_WORDS["ldelem.u1"]=new LexToken(TokIds.INSTR_LDELEM_U1, "ldelem.u1");
			RESERVED_WORDS["ldelem.u2"]=new LexToken(TokIds.INSTR_LDELEM_U2, "ldelem.u2");
			RESERVED_WORDS["ldelem.u4"]=new LexToken(TokIds.INSTR_LDELEM_U4, "ldelem.u4");
			RESERVED_WORDS["ldelem.u8"]=new LexToken(TokIds.INSTR_LDELEM_U8, "ldelem.u8");
			RESERVED_WORDS["ldfld"]=new LexToken(TokIds.INSTR_LDFLD, "ldfld");
			RESERVED_WORDS["ldflda"]=new LexToken(TokIds.INSTR_LDFLDA, "ldflda");
			RESERVED_WORDS["ldftn"]=new LexToken(TokIds.INSTR_LDFTN, "ldftn");
			RESERVED_WORDS["ldind.i"]=new LexToken(TokIds.INSTR_LDIND_I, "ldind.i");
			RESERVED_WORDS["ldind.i1"]=new LexToken(TokIds.INSTR_LDIND_I1, "ldind.i1");
			RESERVED_WORDS["ldind.i2"]=new LexToken(TokIds.INSTR_LDIND_I2, "ldind.i2");
			RESERVED_WORDS["ldind.i4"]=new LexToken(TokIds.INSTR_LDIND_I4, "ldind.i4");
			RESERVED_WORDS["ldind.i8"]=new LexToken(TokIds.INSTR_LDIND_I8, "ldind.i8");
			RESERVED_WORDS["ldind.r4"]=new LexToken(TokIds.INSTR_LDIND_R4, "ldind.r4");
			RESERVED_WORDS["ldind.r8"]=new LexToken(TokIds.INSTR_LDIND_R8, "ldind.r8");
			RESERVED_WORDS["ldind.ref"]=new LexToken(TokIds.INSTR_LDIND_REF, "ldind.ref");
			RESERVED_WORDS["ldind.u1"]=new LexToken(TokIds.INSTR_LDIND_U1, "ldind.u1");
			RESERVED_WORDS["ldind.u2"]=new LexToken(TokIds.INSTR_LDIND_U2, "ldind.u2");
			RESERVED_WORDS["ldind.u4"]=new LexToken(TokIds.INSTR_LDIND_U4, "ldind.u4");
			RESERVED_WORDS["ldind.u8"]=new LexToken(TokIds.INSTR_LDIND_U8, "ldind.u8");
			RESERVED_WORDS["ldlen"]=new LexToken(TokIds.INSTR_LDLEN, "ldlen");
			RESERVED_WORDS["ldloc"]=new LexToken(TokIds.INSTR_LDLOC, "ldloc");
			RESERVED_WORDS["ldloc.0"]=new LexToken(TokIds.INSTR_LDLOC_0, "ldloc.0");
			RESERVED_WORDS["ldloc.1"]=new LexToken(TokIds.INSTR_LDLOC_1, "ldloc.1");
			RESERVED_WORDS["ldloc.2"]=new LexToken(TokIds.INSTR_LDLOC_2, "ldloc.2");
			RESERVED_WORDS["ldloc.3"]=new LexToken(TokIds.INSTR_LDLOC_3, "ldloc.3");
			RESERVED_WORDS["ldloca"]=new LexToken(TokIds.INSTR_LDLOCA, "ldloca");
			RESERVED_WORDS["ldloca.s"]=new LexToken(TokIds.INSTR_LDLOCA_S, "ldloca.s");
			RESERVED_WORDS["ldloc.s"]=new LexToken(TokIds.INSTR_LDLOC_S, "ldloc.s");
			RESERVED_WORDS["ldnull"]=new LexToken(TokIds.INSTR_LDNULL, "ldnull");
			RESERVED_WORDS["ldobj"]=new LexToken(TokIds.INSTR_LDOBJ, "ldobj");
			RESERVED_WORDS["ldptr"]=new LexToken(TokIds.INSTR_LDPTR, "ldptr");
			RESERVED_WORDS["ldsfld"]=new LexToken(TokIds.INSTR_LDSFLD, "ldsfld");
			RESERVED_WORDS["ldsflda"]=new LexToken(TokIds.INSTR_LDSFLDA, "ldsflda");
			RESERVED_WORDS["ldstr"]=new LexToken(TokIds.INSTR_LDSTR, "ldstr");
			RESERVED_WORDS["ldtoken"]=new LexToken(TokIds.INSTR_LDTOKEN, "ldtoken");
			RESERVED_WORDS["ldvirtftn"]=new LexToken(TokIds.INSTR_LDVIRTFTN, "ldvirtftn");
			RESERVED_WORDS["leave"]=new LexToken(TokIds.INSTR_LEAVE, "leave");
			RESERVED_WORDS["leave.s"]=new LexToken(TokIds.INSTR_LEAVE_S, "leave.s");
			RESERVED_WORDS["localloc"]=new LexToken(TokIds.INSTR_LOCALLOC, "localloc");
			RESERVED_WORDS["mkrefany"]=new LexToken(TokIds.INSTR_MKREFANY, "mkrefany");
			RESERVED_WORDS["mul"]=new LexToken(TokIds.INSTR_MUL, "mul");
			RESERVED_WORDS["mul.ovf"]=new LexToken(TokIds.INSTR_MUL_OVF, "mul.ovf");
			RESERVED_WORDS["mul.ovf.un"]=new LexToken(TokIds.INSTR_MUL_OVF_UN, "mul.ovf.un");
			RESERVED_WORDS["mul.un"]=new LexToken(TokIds.INSTR_MUL_UN, "mul.un");
			RESERVED_WORDS["neg"]=new LexToken(TokIds.INSTR_NEG, "neg");
			RESERVED_WORDS["newarr"]=new LexToken(TokIds.INSTR_NEWARR, "newarr");
			RESERVED_WORDS["newobj"]=new LexToken(TokIds.INSTR_NEWOBJ, "newobj");
			RESERVED_WORDS["nop"]=new LexToken(TokIds.INSTR_NOP, "nop");
			RESERVED_WORDS["not"]=new LexToken(TokIds.INSTR_NOT, "not");
			RESERVED_WORDS["or"]=new LexToken(TokIds.INSTR_OR, "or");
			RESERVED_WORDS["pop"]=new LexToken(TokIds.INSTR_POP, "pop");
			RESERVED_WORDS["refanytype"]=new LexToken(TokIds.INSTR_REFANYTYPE, "refanytype");
			RESERVED_WORDS["refanyval"]=new LexToken(TokIds.INSTR_REFANYVAL, "refanyval");
			RESERVED_WORDS["rem"]=new LexToken(TokIds.INSTR_REM, "rem");
			RESERVED_WORDS["rem.un"]=new LexToken(TokIds.INSTR_REM_UN, "rem.un");
			RESERVED_WORDS["ret"]=new LexToken(TokIds.INSTR_RET, "ret");
			RESERVED_WORDS["rethrow"]=new LexToken(TokIds.INSTR_RETHROW, "rethrow");
			RESERVED_WORDS["shl"]=new LexToken(TokIds.INSTR_SHL, "shl");
			RESERVED_WORDS["shr"]=new LexToken(TokIds.INSTR_SHR, "shr");
			RESERVED_WORDS["shr.un"]=new LexToken(TokIds.INSTR_SHR_UN, "shr.un");
			RESERVED_WORDS["sizeof"]=new LexToken(TokIds.INSTR_SIZEOF, "sizeof");
			RESERVED_WORDS["starg"]=new LexToken(TokIds.INSTR_STARG, "starg");
			RESERVED_WORDS["starg.s"]=new LexToken(TokIds.INSTR_STARG_S, "starg.s");
			RESERVED_WORDS["stelem.i"]=new LexToken(TokIds.INSTR_STELEM_I, "stelem.i");
			RESERVED_WORDS["stelem.i1"]=new LexToken(TokIds.INSTR_STELEM_I1, "stelem.i1");
			RESERVED_WORDS["stelem.i2"]=new LexToken(TokIds.INSTR_STELEM_I2, "stelem.i2");
			RESERVED_WORDS["stelem.i4"]=new LexToken(TokIds.INSTR_STELEM_I4, "stelem.i4");
			RESERVED_WORDS["stelem.i8"]=new LexToken(TokIds.INSTR_STELEM_I8, "stelem.i8");
			RESERVED_WORDS["stelem.r4"]=new LexToken(TokIds.INSTR_STELEM_R4, "stelem.r4");
			RESERVED_WORDS["stelem.r8"]=new LexToken(TokIds.INSTR_STELEM_R8, "stelem.r8");
			RESERVED_WORDS["stelem.ref"]=new LexToken(TokIds.INSTR_STELEM_REF, "stelem.ref");
			RESERVED_WORDS["stfld"]=new LexToken(TokIds.INSTR_STFLD, "stfld");
			RESERVED_WORDS["stind.i"]=new LexToken(TokIds.INSTR_STIND_I, "stind.i");
			RESERVED_WORDS["stind.i1"]=new LexToken(TokIds.INSTR_STIND_I1, "stind.i1");
			RESERVED_WORDS["stind.i2"]=new LexToken(TokIds.INSTR_STIND_I2, "stind.i2");
			RESERVED_WORDS["stind.i4"]=new LexToken(TokIds.INSTR_STIND_I4, "stind.i4");
			RESERVED_WORDS["stind.i8"]=new LexToken(TokIds.INSTR_STIND_I8, "stind.i8");
			RESERVED_WORDS["stind.r4"]=new LexToken(TokIds.INSTR_STIND_R4, "stind.r4");
			RESERVED_WORDS["stind.r8"]=new LexToken(TokIds.INSTR_STIND_R8, "stind.r8");
			RESERVED_WORDS["stind.ref"]=new LexToken(TokIds.INSTR_STIND_REF, "stind.ref");
			RESERVED_WORDS["stloc"]=new LexToken(TokIds.INSTR_STLOC, "stloc");
			RESERVED_WORDS["stloc.0"]=new LexToken(TokIds.INSTR_STLOC_0, "stloc.0");
			RESERVED_WORDS["stloc.1"]=new LexToken(TokIds.INSTR_STLOC_1, "stloc.1");
			RESERVED_WORDS["stloc.2"]=new LexToken(TokIds.INSTR_STLOC_2, "stloc.2");
			RESERVED_WORDS["stloc.3"]=new LexToken(TokIds.INSTR_STLOC_3, "stloc.3");
			RESERVED_WORDS["stloc.s"]=new LexToken(TokIds.INSTR_STLOC_S, "stloc.s");
			RESERVED_WORDS["stobj"]=new LexToken(TokIds.INSTR_STOBJ, "stobj");
			RESERVED_WORDS["stsfld"]=new LexToken(TokIds.INSTR_STSFLD, "stsfld");
			RESERVED_WORDS["sub"]=new LexToken(TokIds.INSTR_SUB, "sub");
			RESERVED_WORDS["sub.ovf"]=new LexToken(TokIds.INSTR_SUB_OVF, "sub.ovf");
			RESERVED_WORDS["sub.ovf.un"]=new LexToken(TokIds.INSTR_SUB_OVF_UN, "sub.ovf.un");
			RESERVED_WORDS["switch"]=new LexToken(TokIds.INSTR_SWITCH, "switch");
			RESERVED_WORDS["tail"]=new LexToken(TokIds.INSTR_TAIL, "tail");
			// The trailing dot is part of the key: reading stops only at the following whitespace
			// or other non-word character, so the text tail. matches this entry while tail without
			// a dot matches the entry above.
			RESERVED_WORDS["tail."]=new LexToken(TokIds.INSTR_TAIL_, "tail.");
			RESERVED_WORDS["throw"]=new LexToken(TokIds.INSTR_THROW, "throw");
			RESERVED_WORDS["unbox"]=new LexToken(TokIds.INSTR_UNBOX, "unbox");
			RESERVED_WORDS["volatile"]=new LexToken(TokIds.INSTR_VOLATILE, "volatile");
			RESERVED_WORDS["volatile."]=new LexToken(TokIds.INSTR_VOLATILE_, "volatile.");
			RESERVED_WORDS["xor"]=new LexToken(TokIds.INSTR_XOR, "xor");
		}

		//parser's current line
		private int line = 1;
		//Input stream to be read
		private BufferedReader reader = null;
		//Puting back some already readed tokens
		private Stack buffer = new Stack();
		
		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="reader">An IO-stream to read the input from</param>
		internal MsilLexer(StreamReader reader)
		{
			// The StreamReader is wrapped so the Parse* helpers can peek, skip, and put back
			// single characters or whole strings, which every helper needs to undo a failed
			// attempt. The line counter starts at 1 and the token stack starts empty.
			this.reader = new BufferedReader(reader);
		}

		/// <summary>
		/// Reads the in-stream for ':' followed by another ':'
		/// </summary>
		/// <returns>The Token readed or null if there is no match</returns>
		private LexToken ParseColon2()
		{
			// Only a ':' as the next character starts an attempt; peeking first leaves the input
			// untouched for any other character.
			if(reader.Peek()==':')
			{
				reader.Skip(); //skipping ':'
				int ch=reader.Read();
				if(ch==':')
					return new LexToken(TokIds.COLON2, "::");
				// The two characters did not form '::', so both go back in reverse of reading
				// order, the second character first and the ':' last, restoring the input as it
				// was before the attempt.
				reader.PutBack(ch); //put back ch
				reader.PutBack(':'); //put back ':'
			}
			return null;
		}

		/// <summary>
		/// Accepts ASCII digits and both cases of a to f; it takes an int, so EOF (-1) can be
		/// passed and is simply rejected.
		/// </summary>
		private bool IsHexChar(int c)
		{
			return (c>='0'&&c<='9') || (c>='a'&&c<='f') || (c>='A'&&c<='F');
		}

		/// <summary>
		/// Reads two hex digits
		/// </summary>
		/// <returns>The lexical token</returns>
		private LexToken ParseHexbyte() 
		{
			// Reads exactly two characters with nothing skipped between them. For example, 3F
			// gives a HEXBYTE token with text 3F, while for 3G the test fails and both characters
			// are put back, second first, leaving the input unchanged.
			int ch=reader.Read();
			int ch2=reader.Read();
			if (IsHexChar(ch) && IsHexChar(ch2)) 
			{
				char[] res = new char[2];
				res[0]=(char)ch;
				res[1]=(char)ch2;
				return new LexToken(TokIds.HEXBYTE, new string(res));
			} 
			reader.PutBack(ch2);
			reader.PutBack(ch);
			return null;
		}

		/// <summary>
		/// Try to parse a reserved word or a directive
		/// </summary>
		private LexToken ParseReservedWord(StringBuilder buf)
		{
			// Clearing the builder lets NextToken pass one StringBuilder to each helper it tries
			// in turn.
			buf.Length = 0;
			int ch;
			bool isDirective = false;

			// Collects a run of letters, digits, '.', '_' and, only in first place, '#';
			// char.IsLetterOrDigit accepts Unicode letters and digits as well. EOF ends the run
			// because (char)-1 is U+FFFF, which is neither a letter nor a digit. For example,
			// ldc.i4.0 followed by a space is read whole, and the space ends the loop.
			while((ch = reader.Read()) == '.' || ch == '_' || (buf.Length == 0 && ch == '#') || char.IsLetterOrDigit((char)ch))
			{
				buf.Append((char)ch);
				if(ch == '.')
				{
					if(!isDirective && buf.Length > 0)
						isDirective = true;
				}
			}
			// The character that ended the run was consumed by the loop test, so it is put back
			// for whichever reader comes next.
			reader.PutBack(ch);

			// An empty run means the next character cannot start a word; it has already been put
			// back, so nothing was consumed.
			if(buf.Length == 0)
				return null;
			string word = buf.ToString();
			// A miss in the table puts the whole collected text back. For example, foo.bar is
			// re-read by the next helper, and ParseId then takes only foo, since '.' is not an
			// identifier character.
			LexToken tok = (LexToken)RESERVED_WORDS[word];
			if(tok == null)
				reader.PutBack(word);
			return tok;
		}

		/// <summary>
		/// Reads an elliptical token
		/// </summary>
		/// <returns>The token parsed or null</returns>
		private LexToken ParseEllipsis()
		{
			// Peeks first so that a non-dot leaves the input untouched; only after a '.' are two
			// more characters read.
			if (this.reader.Peek() == '.') 
			{
				//Discard the peeked char
				reader.Skip();
				int ch1 = reader.Read();
				int ch2 = reader.Read();
				if (ch1 == '.' && ch2 == '.') 
				{
					return new LexToken(TokIds.ELLIPSIS, "...");
				}
				//Ellipsis tokeni nem sikerult, viszaadjuk az olvasott karaktereket
				reader.PutBack(ch2);
				// The characters go back in reverse of reading order so the input is restored. For
				// .a the dot, then a, then whatever followed are all there to be read again.
				reader.PutBack(ch1);
				reader.PutBack('.');
			}
			return null;
		}

		/// <summary>
		/// Reads an integer
		/// </summary>
		/// <returns>The token read or null</returns>
		private LexToken ParseInt(StringBuilder buf) 
		{
			// The loop below accepts any mix of '-', hex digits, and U, L and X in either case.
			// isDec records whether every character so far has been a decimal digit.
			buf.Length = 0;
			bool isDec = true;

			int ch;
			while ((ch = reader.Read()) == '-' 
				|| ch == 'U' || ch == 'u' ||
				ch == 'L' || ch == 'l' || ch == 'x' || ch == 'X'
				|| (IsHexChar(ch))) 
			{
				// NOTE: This works only as long as there is no
				// other tokens formed only from decimal/hex chars
				// (otherwise we eat too many of the following tokens).
				buf.Append((char)ch);
				// Once a non-decimal character is seen, isDec stays false. For 0x1F it turns false
				// at 'x'; for -5 it turns false at the leading '-'.
				if (isDec) 
				{
					if ((ch >= '0') && (ch <= '9')) 
					{
						continue;
					}
					isDec = false; // no more decimal
				}
			}
			// The character that ended the loop goes back before any decision, so a later failure
			// only has to put back the collected text.
			reader.PutBack(ch);
			if (buf.Length == 0) 
			{
				return null;
			}
			// A run of plain decimal digits, such as 42, is accepted without consulting the
			// regular expressions.
			if (isDec) 
			{
				return new LexToken(TokIds.INT,buf.ToString());
			}
			string tok = buf.ToString();
			// Any other text must be matched in full by one of the integer patterns, and the first
			// one that matches wins. If all of them fail, the whole text is put back so a later
			// helper or the single-character fallback sees it again.
			for(int i=0; i<intRegex.Length; i++)
			{
				Match m = intRegex[i].Match(tok);
				if(m.Length == tok.Length)
					return new LexToken(TokIds.INT, tok);
			}
			reader.PutBack(tok);
			return null;
		}

		/// <summary>
		/// Reads a float number
		/// </summary>
		/// <returns>The token read or null</returns>
		private LexToken ParseFloat(StringBuilder buf) 
		{
			// Collects digits, '.', signs, and the letters e, f and l in either case; hasExp turns
			// true at the first '.', 'e' or 'E' and stays true.
			buf.Length = 0;

			bool hasExp = false;
			int ch;
			while ((ch = reader.Read()) == '-' || ch == '+' ||
				ch == 'f' || ch == 'F' ||
				ch == 'l' || ch == 'L' ||
				ch == 'e' || ch == 'E' ||
				ch == '.' || (ch >= '0' && ch <= '9')) 
			{
				buf.Append((char)ch);
				if (!hasExp) {
					if (ch == '.' || ch == 'e' || ch == 'E') {
						hasExp = true;
					}
				}
			}
			reader.PutBack(ch);
			if (buf.Length == 0) 
			{
				return null;
			}
			string tok = buf.ToString();
			// Text with no '.' or exponent letter, such as 15, is never taken as a float here; it
			// is put back whole, so in NextToken's default order it falls through to ParseInt.
			// Text such as 1.5 is accepted when one float pattern matches the whole string.
			if (hasExp)
			{
				for(int i=0; i<floatRegex.Length; i++)
				{
					Match m = floatRegex[i].Match(tok);
					if(m.Length == tok.Length)
						return new LexToken(TokIds.FLOAT,tok);
				}
			}
			reader.PutBack(tok);
			return null;
		}

		/// <summary>
		/// Reads an ID
		/// </summary>
		/// <returns>The token read or null</returns>
		private LexToken ParseId(StringBuilder buf) 
		{
			// Reads ASCII letters, digits and @ ? $ _ through IsIdAlpha. Unlike ParseReservedWord,
			// it stops at '.', so dotted names are assembled by the DOTTEDNAME state instead.
			buf.Length = 0;
			int ch;
			while (IsIdAlpha(ch = reader.Read())) 
			{
				// An identifier cannot begin with a digit. Only that one digit has been read, so
				// putting it back restores the input and leaves numbers such as 42 to ParseFloat
				// and ParseInt.
				if ((buf.Length == 0) && (ch >= '0') && (ch <= '9')) 
				{
					reader.PutBack(ch);
					return null;
				}
				buf.Append((char)ch);
			}
			// The character that ended the run goes back. An empty run, for example on ':' or at
			// EOF, returns null with nothing consumed.
			reader.PutBack(ch);
			if (buf.Length != 0) {
				return new LexToken(TokIds.ID, buf.ToString());
			}
			return null;
		}

		/// <summary>
		/// Reads a string surrounded by apostrophes(') or quotations(")
		/// </summary>
		/// <param name="buf">The buffer where the token is being stored</param>
		/// <returns>The token read or null if no matching symbols have been read</returns>
		[Throws("Cyvora.CLRxLint.LexerError")]
		private LexToken ParseString(StringBuilder buf) 
		{
			// origsval keeps the literal as written, escapes included, while buf receives the
			// decoded text. Both keep the opening and closing quote, and the token stores both
			// forms.
			StringBuilder origsval = new StringBuilder();
			int ch = reader.Read();
			// Anything other than an apostrophe or a double quote cannot start a string and is put
			// back untouched.
			if (ch != '\'' && ch != '"') {
				//If the first character isn't an apostrhope put back then
				reader.PutBack(ch);
				return null;
			}
			buf.Length = 0;
			buf.Append((char)ch);
			origsval.Append((char)ch);
			//load the character that starts the string
			int m = ch;
			int next, next2;
			for (;;) 
			{
				// Only the quote character that opened the string closes it; the other kind is an
				// ordinary character inside. A raw line end is copied as text without advancing
				// the line counter.
				ch = reader.Read();
				if (ch == EOF) 
				{
					// Reaching EOF before the closing quote throws, with the current line number
					// prefixed by GetErrMsg.
					throw new LexerError(GetErrMsg("Not terminated string."));
				} 
				else if (ch == m) 
				{
					//end of the string is found
					buf.Append((char)ch);
					origsval.Append((char)ch);
					break;
				} 
				else if (ch == '\\') 
				{
					//escape\slash found
					next = reader.Read();
					// A backslash as the very last character of the input is also treated as an
					// unterminated string.
					if (next == EOF) 
					{
						//that's end of file, we can't handle it here
						throw new LexerError(GetErrMsg("Not terminated string."));
					}
					// Each simple escape appends the decoded character to buf and the
					// two-character escape text to origsval, so UnwindBuffer can later put back
					// text that reads the same way. An escaped quote of either kind is decoded and
					// does not end the string.
					switch (next) {
						case '\'':
							buf.Append('\'');
							origsval.Append("\\'");
							break;
						case '"':
							buf.Append('"');
							origsval.Append("\\\"");
							break;
						case '\\':
							buf.Append('\\');
							origsval.Append("\\\\");
							break;
						// This case is checked before the octal default, so \0 always decodes to
						// NUL. In \012, the 0 is taken here and 12 is then read as ordinary
						// characters.
						case '0':
							buf.Append('\0');
							origsval.Append("\\0");
							break;
						case 'a':
							buf.Append('\u0007');
							origsval.Append("\\a");
							break;
						case 'b':
							buf.Append('\u0008');
							origsval.Append("\\b");
							break;
						case 'f':
							buf.Append('\u000c');
							origsval.Append("\\f");
							break;
						case 'n':
							buf.Append('\n');
							origsval.Append("\\n");
							break;
						case 'r':
							buf.Append('\r');
							origsval.Append("\\r");
							break;
						case 't':
							buf.Append('\t');
							origsval.Append("\\t");
							break;
						case 'v':
							buf.Append('\u000b');
							origsval.Append("\\v");
							break;
						// A backslash before a line end continues the string on the next line.
						// SkipEOL consumes CR, LF or CRLF and counts the line, SkipWhitespaces
						// drops the next line's leading whitespace and counts further LFs, and the
						// first other character is put back for the loop. Nothing is appended to
						// either builder.
						case '\r':
						case '\n':
							SkipEOL(next);
							SkipWhitespaces(ref next);
							reader.PutBack(next);
							break;
						default:
							// Three octal digits after the backslash form one character, with the
							// first digit as the most significant.
							if (IsOctalDigit(next)) 
							{
								next2 = reader.Read();
								ch = reader.Read();
								if (IsOctalDigit(next2) && IsOctalDigit(ch)) 
								{
									// For \101, next is 1, next2 is 0 and ch is 1, giving 1*64 +
									// 0*8 + 1 = 65.
									buf.Append((char)((ch-'0')*1+(next2-'0')*8+(next-'0')*8*8));
									origsval.Append("\\");
									origsval.Append((char)next);
									origsval.Append((char)next2);
									origsval.Append((char)ch);
								}
								else 
								{
									// When fewer than three octal digits follow, the two extra
									// characters and then the first digit go back in reverse of
									// reading order, and the backslash is kept literally. So \12x
									// yields a backslash followed by the ordinary characters 1, 2
									// and x.
									reader.PutBack(ch);
									reader.PutBack(next2);
									buf.Append("\\");
									origsval.Append("\\");
									reader.PutBack(next);
								}
							} 
							else 
							{
								//if nothing matched then put back the second escape
								buf.Append('\\');
								// An unknown escape such as \q keeps the backslash and puts q
								// back, so q is read next as an ordinary character.
								origsval.Append("\\");
								reader.PutBack(next);
							}
							break;
					}
				} 
				else 
				{
					//normal character inside the string
					buf.Append((char)ch);
					origsval.Append((char)ch);
				}
			}
			string tok=buf.ToString();
			// The kind is chosen by the opening quote kept at index 0: an apostrophe gives
			// SQSTRING and a double quote gives QSTRING. Sval keeps the quotes, which is why
			// callers strip one character from each end.
			return new LexToken(tok[0]=='\''?TokIds.SQSTRING:TokIds.QSTRING,tok,origsval.ToString());
		}

		/// <summary>
		/// Skippying characters while they are whitespaces
		/// </summary>
		/// <param name="c">the last character readed</param>
		private void SkipWhitespaces(ref int c)
		{
			// On return, c holds the first character that is not whitespace, or EOF, and that
			// character has already been consumed, so callers must put it back or use it. Only LF
			// advances the line counter here, so a CRLF pair counts once and a lone CR is skipped
			// without counting.
			while((c=reader.Read())!=EOF && IsWhiteSpace(c))
			{
				if (c == '\n') 
				{
					line++;
				}
			}
		}

		/// <summary>
		/// Processing the skipped end-of-line character
		/// </summary>
		/// <param name="c">the last character read</param>
		private void SkipEOL(int c)
		{
			// The caller has already read c; this method only finishes the line end. CR followed
			// by LF consumes the LF, and CR followed by anything else puts that character back. In
			// every case the counter rises by exactly one, so CR, LF and CRLF each count as one
			// line.
			Assertion.PreCondition(c == '\r' || c == '\n');
			if (c == '\r') //this is a PC style EOL, the following character should be a '\n'
			{
				c = reader.Read(); //skip '\n'
				if(c!='\n')
					reader.PutBack(c); //put back if it's not the expected '\n'
			}
			line++;
		}
		
		/// <summary>
		/// Testing if the character passed as argument is a whitespace
		/// </summary>
		private bool IsWhiteSpace(int c)
		{
			// Space, tab, LF, CR, backspace and form feed count as whitespace; vertical tab does
			// not.
			return c==' '||c=='\t'||c=='\n'||c=='\r'||c=='\b'||c=='\f';
		}

		/// <summary>
		/// Testing if the character passed as argument is an octal digit
		/// </summary>
		private bool IsOctalDigit(int c)
		{
			// Digits 0 to 7 only; ParseString uses this for its three-digit escapes.
			return c>='0'&&c<='7';
		}

		/// <summary>
		/// Testing if the character passed as argument is a letter or digit
		/// </summary>
		private bool IsIdAlpha(int c) 
		{
			// ASCII letters and digits plus @, ?, $ and _; ParseId separately forbids a digit in
			// first place.
			return (c >= '0' && c <= '9')
				|| (c >= 'a' && c <= 'z')
				|| (c >= 'A' && c <= 'Z')
				|| (c == '@') || (c == '?') || (c == '$') || (c == '_');
		}

		/// <summary>
		/// Put back the token passed as argument, to read it later again
		/// </summary>
		/// <param name="tok">The token to put back</param>
		[Throws("Cyvora.CLRxLint.LexerError")]
		internal void PutBack(LexToken tok)
		{
			// A token with null Sval is handled as a single-character token. Before that character
			// goes back into the reader, any stacked tokens are first turned back into text in the
			// reader, and the character is put back after that text. This leaves all pending input
			// in the reader, which STATE_CHAR_TERM needs, since it refuses to read while tokens
			// are stacked.
			try
			{
				if (tok.Sval == null) 
				{
					//The token is character token
					//When we drop back tokens, we have to unwind the buffer first:
					UnwindBuffer();
					reader.PutBack(tok.Cval); 
				} 
				else 
				{
					// Any other token is pushed on the stack and returned whole by the next
					// NextToken call whose state accepts its kind.
					buffer.Push(tok);
				}
			}
			catch(IOException ex)
			{
				// I/O failures from the reader surface as LexerError, carrying the current line
				// and the caught IOException as inner exception.
				throw new LexerError(GetErrMsg("I/O error: "+ex.Message), ex);
			}
		}

		/// <summary>
		/// Stack.ToArray lists the items from top to bottom, so this loop starts with the oldest
		/// pushed token and ends with the newest. For each token it puts back a separating space
		/// and then the token's OrigSval, the written form with escapes; the space stops two
		/// re-read tokens from running together. The stack is then emptied, since its contents now
		/// live in the reader.
		/// </summary>
		private void UnwindBuffer() 
		{
			object[] st = buffer.ToArray();
			for (int i=st.Length-1; i>=0; i--)
			{
				//put back a delimiter...
				reader.PutBack(' ');
				reader.PutBack(((LexToken)st[i]).OrigSval);
			}
			buffer.Clear();
		}

		/// <summary>
		/// Skipping comments from the input (starting with '//' or '/*')
		/// </summary>
		[Throws("Cyvora.CLRxLint.LexerError")]
		private void SkipComments()
		{
			// Repeats until a pass finds no comment, so any mix of whitespace, line comments and
			// block comments is skipped. c starts as EOF only because a ref argument must be
			// definitely assigned.
			bool endloop = false;
			int c = EOF;
			while(!endloop)
			{
				endloop = true;
				SkipWhitespaces(ref c);
				// A '/' not followed by '/' or '*' ends the skipping and is put back at the end as
				// an ordinary character.
				if(c=='/') 
				{
					int nextC = reader.Peek();
					if(nextC=='/')
					{
						reader.Skip();
						// A line comment is read up to its line end, and the line end is then
						// passed to SkipEOL so a CRLF is consumed as one line.
						do //reading until the end of line
						{
							c = reader.Read();
						}
						while(c!=EOF && c!='\r' && c!='\n');
						// A line comment that ends at EOF leaves the loop, and EOF is then put
						// back as the next character.
						if(c==EOF) 
						{
							break;
						}
						SkipEOL(c);
						endloop = false;
					} 
					else if(nextC=='*')
					{
						reader.Skip();
						//reading until we find the close symbol sequence: "*/"
						while((c = reader.Read()) != EOF)
						{
							if(c=='*' && reader.Peek()=='/')
							{
								//skipping '/'
								reader.Skip();
								break;
							}
							if (c == '\r' || c == '\n') 
							{
								SkipEOL(c);
							}
						}
						// After the loop, c is '*' when the comment closed and EOF only when it
						// did not, so this branch is the unclosed-comment case.
						if(c==EOF)
						{
							throw new LexerError(GetErrMsg("Not closed comments."));
						}
						endloop = false;
					}
				}
			}
			// c is the first character that is neither whitespace nor part of a comment; it was
			// consumed, so it is returned to the input.
			reader.PutBack(c);
		}

		private bool IsReservedWordToken(TokIds id)
		{
			// Relies on the TokIds ordering: every keyword, directive and instruction id must lie
			// between KW_ABSTRACT and INSTR_UN inclusive, so a new reserved word needs an id
			// inside that range.
			return id >= TokIds.KW_ABSTRACT && id <= TokIds.INSTR_UN;
		}
		/// <summary>
		/// Skip till match to the specified bracket (useful when the lexer encounters a syntax error)
		/// </summary>
		/// <param name="bracket">The character to lookup ('{' or '}')</param>
		[Throws("Cyvora.CLRxLint.LexerError")]
		internal void SkipUntilBracket(int bracket) 
		{
			// Stacked tokens are discarded rather than re-read, so whatever they held is skipped
			// along with the rest.
			Assertion.PreCondition(bracket == '{' || bracket == '}');
			buffer.Clear();
			StringBuilder buf = new StringBuilder(10);
			int ch;
			try
			{
				// Each pass skips comments, then either consumes a whole string literal, so
				// brackets inside strings are ignored, or reads one character. It stops after
				// consuming the first matching bracket, or at EOF. For example, looking for '}' in
				// a "}" b } c stops after the second '}', leaving c unread.
				do
				{
					SkipComments();
				} 
				while (ParseString(buf) != null || ((ch = reader.Read()) != bracket && ch != EOF));
			}
			catch(IOException ex)
			{
				throw new LexerError(GetErrMsg("I/O error: "+ex.Message), ex);
			}
		}

		/// <summary>
		/// This method parses the input and returns the next token found
		/// </summary>
		/// <param name="state">Lexical analyzer's state</param>
		/// <returns>The token read</returns>
		[Throws("Cyvora.CLRxLint.LexerError")]
		internal LexToken NextToken(LexerStates state)
		{
			LexToken res;
			try
			{
				// Whitespace and comments are skipped for every state, so no token ever contains
				// them. Null means no token of the requested kind comes next. In every state but
				// DEFAULT, a token read or found of another kind stays on the stack, so the caller
				// can try another state without losing it.
				SkipComments();
				switch(state)
				{
					// Single-character tokens are served only when nothing is stacked, because
					// stacked tokens stand for input that comes before the reader's current
					// position, and handing out a later character would reorder the input.
					case LexerStates.STATE_CHAR_TERM:
					{
						/* stacked tokens exist? */
						if (this.buffer.Count > 0) 
						{
							return null;
						}
						int ch = this.reader.Read();
						// EOF gives null; any other character becomes a token built from the
						// character alone, the kind PutBack recognises by its null Sval.
						return ch == EOF ? null : new LexToken(ch);
					}
					case LexerStates.STATE_RESERVED_WORD:
					{
						//reserved word
						if(this.buffer.Count>0)
						{
							// Only the top of the stack is examined. A reserved-word token there
							// is returned; otherwise the input does not start with a reserved
							// word, and the token is left in place.
							LexToken tok = (LexToken)buffer.Pop();
							if(IsReservedWordToken(tok.TokId))
								return tok;
							//not reserved
							this.buffer.Push(tok);
							return null;
						}
						// With nothing stacked, the text is looked up in the table; a miss puts
						// the text back and returns null.
						return ParseReservedWord(new StringBuilder());
					}
					case LexerStates.STATE_INT:
					{
						//integer
						if(this.buffer.Count>0)
						{
							LexToken tok = (LexToken)this.buffer.Pop();
							if(tok.TokId==TokIds.INT)
								return tok;
							//not integer
							this.buffer.Push(tok);
							return null;
						}
						// The same pattern applies to integers: a stacked INT is served, and
						// otherwise ParseInt reads from the input.
						return ParseInt(new StringBuilder());
					}
					case LexerStates.STATE_QSTRING:
					{
						/* qstring */
						if (this.buffer.Count > 0) 
						{
							LexToken tok = (LexToken)this.buffer.Pop();
							if (tok.TokId == TokIds.QSTRING)
								return tok;
							this.buffer.Push(tok);
							return null;
						}
						// A double-quoted string is returned. A single-quoted one has already been
						// consumed, so it is pushed on the stack rather than lost, to be served
						// later by the SQSTRING, ID, DOTTEDNAME or DEFAULT state.
						LexToken qtok = ParseString(new StringBuilder());
						if(qtok!=null)
						{
							if (qtok.TokId == TokIds.QSTRING) 
								return qtok;
							this.buffer.Push(qtok);
							return null;
						}
						return null;
					}
					case LexerStates.STATE_SQSTRING:
					{
						/* sqstring */
						if (this.buffer.Count > 0) 
						{
							LexToken tok = (LexToken)this.buffer.Pop();
							if (tok.TokId == TokIds.SQSTRING)
								return tok;
							this.buffer.Push(tok);
							return null;
						}
						// Mirrors the QSTRING case: a QSTRING read here is kept on the stack for a
						// later state that accepts it.
						LexToken qtok = ParseString(new StringBuilder());
						if(qtok!=null)
						{
							if (qtok.TokId == TokIds.SQSTRING) 
								return qtok;
							this.buffer.Push(qtok);
							return null;
						}
						return null;
					}
					case LexerStates.STATE_DOTTEDNAME:
					{
						// Builds one name from identifiers and single-quoted strings joined by
						// '.', with whitespace allowed around each dot. Quotes are stripped, so
						// System . 'My Type' . Inner gives the DOTTEDNAME System.My Type.Inner.
						StringBuilder name = new StringBuilder();
						StringBuilder buf = new StringBuilder(10);
						LexToken tok;
						int ch = EOF;
						// A stacked ID or SQSTRING becomes the first part; any other stacked kind
						// means no dotted name comes next.
						if (this.buffer.Count > 0) 
						{
							tok = (LexToken)this.buffer.Pop();
							if(tok.TokId!=TokIds.ID && tok.TokId!=TokIds.SQSTRING)
							{
								this.buffer.Push(tok);
								return null;
							}
							name.Append((tok.TokId==TokIds.ID)?tok.Sval:tok.Sval.Substring(1,tok.Sval.Length-2));
						} 
						for (;;) 
						{
							// After the first part, the loop continues only if the next
							// non-whitespace character is a dot; otherwise that character goes
							// back and the name is complete.
							if(name.Length > 0)
							{
								SkipWhitespaces(ref ch);
								if(ch!='.')
								{
									reader.PutBack(ch);
									break;
								}
								name.Append('.');
							}
							// Whitespace after a dot is skipped, and the character after it is put
							// back so ParseString and ParseId start on it. If no part follows, the
							// name keeps its trailing dot; for example, A. followed by ; gives A.
							SkipWhitespaces(ref ch);
							reader.PutBack(ch);
							
							tok = ParseString(buf);
							if(tok!=null)
							{
								// A double-quoted string cannot be part of a name. PutBack stacks
								// it, since its Sval is set, and the name ends before it.
								if(tok.TokId!=TokIds.SQSTRING)
								{
									//it should be a sqstring (starts with a ')
									this.PutBack(tok);
									break;
								}
								name.Append(tok.Sval.Substring(1,tok.Sval.Length-2));
								continue;
							}
							// ParseId refuses text that starts with a digit or a non-identifier
							// character, which ends the name. If the first part fails and nothing
							// was stacked, name stays empty and null is returned.
							if((tok = ParseId(buf)) == null)
								break;
							name.Append(tok.Sval);
						}
						return (name.Length==0) ? null : new LexToken(TokIds.DOTTEDNAME, name.ToString());
					}
					case LexerStates.STATE_ID:
					{
						/* stacked tokens exist? */
						if (this.buffer.Count > 0) 
						{
							// In this state, single-quoted strings count as identifiers, whether
							// stacked or freshly read.
							LexToken tok = (LexToken)this.buffer.Pop();
							if (tok.TokId == TokIds.ID || tok.TokId == TokIds.SQSTRING)
								return tok;
							this.buffer.Push(tok);
							return null;
						}
						StringBuilder buf = new StringBuilder(10);
						LexToken strTok = ParseString(buf);
						if(strTok!=null)
						{
							if(strTok.TokId==TokIds.SQSTRING)
								return strTok;
							// A double-quoted string read here goes onto the stack through PutBack
							// for a later QSTRING or DEFAULT call.
							this.PutBack(strTok);
							return null;
						}
						// Reserved words are not consulted, so text such as add comes back as an
						// ID in this state.
						return ParseId(buf);
					}
					case LexerStates.STATE_DEFAULT:
					{
						/* stacked tokens exist? */
						if (this.buffer.Count > 0) 
						{
							// Any stacked token is served first, whatever its kind, because it
							// precedes the unread input.
							return (LexToken)this.buffer.Pop();
						}
						
						StringBuilder buf = new StringBuilder(10);

						// The helpers are tried in a fixed order, and each restores the input when
						// it fails. Reserved words come before identifiers so that call becomes an
						// instruction. Floats come before integers because ParseInt would stop 1.5
						// at the '.' and return only 1. Text such as 42 passes every earlier
						// helper: ParseReservedWord misses and puts it back, ParseId refuses the
						// leading digit, and ParseFloat finds no dot.
						if((res = ParseString(buf)) != null)
							return res;
						if((res = ParseReservedWord(buf)) != null)
							return res;
						if((res = ParseId(buf)) != null)
							return res;
						// '::' is tried before the fallback so a double colon becomes one token
						// while a single ':' becomes a character token; likewise, three dots
						// become an ELLIPSIS token.
						if((res = ParseColon2()) != null)
							return res;
						if((res = ParseEllipsis()) != null)
							return res;
						if((res = ParseFloat(buf)) != null)
							return res;
						if((res = ParseInt(buf)) != null)
							return res;

						// Anything no helper claimed, such as '{' or ',', is returned as a
						// single-character token; EOF gives null, which signals the end of input.
						int ch = this.reader.Read();
						return ch == EOF ? null : new LexToken(ch);
					}
					default:
						// Reached only for a LexerStates value with no case here. It throws
						// Assertion, which the IOException handler below does not catch.
						throw new Assertion("Invalid lexer state: "+(int)state);
				}
			}
			catch(IOException ex)
			{
				throw new LexerError(GetErrMsg("I/O error: "+ex.Message), ex);
			}
		}

		/// <summary>
		/// Error message formatting method
		/// </summary>
		/// <param name="msg">The error message</param>
		/// <returns>Message with appended line information</returns>
		private string GetErrMsg(string msg) 
		{
			// The line is the counter's value when the message is built. That value reflects only
			// line ends passed through SkipWhitespaces and SkipEOL, so raw line ends inside a
			// string literal are not included.
			return "Error in MSIL code at line "+line+": "+msg;
		}

		internal void Close()
		{
			// Closes the BufferedReader that wraps the StreamReader given to the constructor.
			this.reader.Close();
		}

		internal int Line 
		{
			get 
			{
				// 1-based; it starts at 1 and only grows as line ends are consumed.
				return this.line;
			}
		}
	} /* end class MsilLexer */
}
