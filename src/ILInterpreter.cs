using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;

sealed partial class ILInterpreter {

	/// <summary>
	/// Shifts a kind-14 (Int32Value) or kind-16 (Int64Value) left operand. The shift count is
	/// converted to an Int32Value first, so the result keeps the left operand's width. An enum left
	/// operand is rewritten as its integer width before shifting. Any other pairing throws
	/// InvalidOperationException.
	/// </summary>
	StackItem ShiftLeft (StackItem left, StackItem right)
	{
		if (left.GetKind() == 14)
		{
			if (right.GetKind() == 14)
			{
				int value = ((Int32Value) left).Number();
				int shift = ((Int32Value) right).Number();
				// C# masks the count to its low 5 bits, so 1 << 33 yields 2, not 0.
				int result = value << shift;
				Int32Value item = new Int32Value();
				item.Number(result);
				return item;
			}
			if (right.GetKind() == 8)
			{
				Int32Value converted = new Int32Value();
				converted.Number(Convert.ToInt32(right.GetBoxed()));
				return ShiftLeft(left, converted);
			}
		}
		if (left.GetKind() == 16)
		{
			if (right.GetKind() == 14)
			{
				long value = ((Int64Value) left).jk();
				int shift = ((Int32Value) right).Number();
				// For long the count is masked to its low 6 bits.
				long result = value << shift;
				Int64Value item = new Int64Value();
				item.jk(result);
				return item;
			}
			if (right.GetKind() == 8)
			{
				Int32Value converted = new Int32Value();
				converted.Number(Convert.ToInt32(right.GetBoxed()));
				return ShiftLeft(left, converted);
			}
		}
		if (left.GetKind() == 8)
		{
			// Enums backed by long or ulong widen to Int64Value. All other backing types fit in
			// Int32Value.
			Type underlying = Enum.GetUnderlyingType(left.GetBoxed().GetType());
			if (underlying == typeof (long) || underlying == typeof (ulong))
			{
				Int64Value wide = new Int64Value();
				wide.jk(Convert.ToInt64(left.GetBoxed()));
				return ShiftLeft(wide, right);
			}
			else
			{
				Int32Value narrow = new Int32Value();
				narrow.Number(Convert.ToInt32(left.GetBoxed()));
				return ShiftLeft(narrow, right);
			}
		}
		throw new InvalidOperationException();
	}

	void OpPushOperand (StackItem operand)
	{
		ry(operand);
	}

	static bool HasByRefParameter (MethodBase method)
	{
		foreach (var parameter in method.GetParameters())
		{
			if (parameter.ParameterType.IsByRef)
				return true;
		}
		return false;
	}

	void OpNotSupported (StackItem operand)
	{
		throw new NotSupportedException(StringTable.ok(1857396800));
	}

	void OpCompareLess (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		Int32Value result = new Int32Value();
		result.Number(IsLessThan(left, right) ? 1 : 0);
		ry(result);
	}

	void OpLoadEight (StackItem operand)
	{
		Int32Value value = new Int32Value();
		value.Number(8);
		ry(value);
	}

	ArchiveBlock[] ReadBlocks (OperandReader reader)
	{
		ArchiveBlock[] blocks = new ArchiveBlock[reader.ccm()];
		for (int index = 0; index < blocks.Length; ++index)
			blocks[index] = qs(reader);
		return blocks;
	}

	void OpCheckedUnsignedBinary (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		ry(qz(left, right, true, true));
	}

	/// <summary>
	/// Resolves the override that a virtual call on the popped instance would reach. The search
	/// walks from the runtime type up toward the declaring type. It stops at the first method
	/// declared on that level whose base definition is the token's method.
	/// </summary>
	void OpLoadVirtualFunction (StackItem operand)
	{
		Int32Value token = (Int32Value) operand;
		MethodBase method;
		method = cbe(token.Number());
		int index;
		Type current;
		Type declaringType;
		declaringType = method.DeclaringType;
		Type instanceType = cav().GetBoxed().GetType();
		ParameterInfo[] parameters;
		parameters = method.GetParameters();
		Type[] parameterTypes = new Type[parameters.Length];
		for (index = 0; index < parameters.Length; ++index)
			parameterTypes[index] = parameters[index].ParameterType;
		MethodBase target;
		target = null;
		// Stopping at the declaring type keeps the search within overrides. When nothing matches,
		// the token's own method is used, as the fallback below shows.
		for (current = instanceType; current != null && current != declaringType; current = current.BaseType)
		{
			// ExactBinding with the exact parameter types skips overloads that only accept the
			// arguments through conversion.
			var candidate = current.GetMethod(method.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty | BindingFlags.ExactBinding, null, CallingConventions.Any, parameterTypes, null);
			if (candidate != null && candidate.GetBaseDefinition() == method)
			{
				target = candidate;
				break;
			}
		}
		if (target == null)
			target = method;
		MethodHandleValue handle = new MethodHandleValue();
		handle.arq(target);
		ry(handle);
	}

	void OpShared (StackItem operand)
	{
		tu();
	}

	void OpApplyRuntimeType (StackItem operand)
	{
		qz(px);
	}

	void OpConvertUnchecked (StackItem operand)
	{
		ro(false);
	}

	void OpCastClass (StackItem operand)
	{
		int token = ((Int32Value) operand).Number();
		Type targetType = qs(token, true);
		StackItem value = cav();
		if (qs(value, targetType))
		{
			ry(value);
			return;
		}
		throw new InvalidCastException();
	}

	void OpTypedInt32 (StackItem operand)
	{
		cbr(typeof (int));
	}

	void OpTypedUInt16 (StackItem operand)
	{
		cbr(typeof (ushort));
	}

	void OpCall (StackItem operand)
	{
		Int32Value token = (Int32Value) operand;
		MethodBase method = cbe(token.Number());
		qs(method, false);
	}

	/// <summary>
	/// Keeps the exception's current stack trace when it is rethrown. The first attempt calls a
	/// non-public parameterless Exception method named in the string table. If that method is
	/// missing or its call fails, the exception is put through a serialization round trip instead.
	/// </summary>
	static void PreserveStackTrace (Exception exception)
	{

		// Failures are swallowed in both attempts, so this method never throws.
		try
		{
			var method = typeof (Exception).GetMethod(StringTable.ok(1857400291), BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(exception, null);
				return;
			}
		}
		catch
		{
		}
		try
		{
			var exceptionType = exception.GetType();
			// GetObjectData followed by DoFixups restores the serialized state onto the same
			// instance. This only runs for serializable exception types.
			if (exceptionType.IsSerializable)
			{
				var context = new StreamingContext(StreamingContextStates.CrossAppDomain);
				var manager = new System.Runtime.Serialization.ObjectManager(null, context);
				var info = new System.Runtime.Serialization.SerializationInfo(exceptionType, new System.Runtime.Serialization.FormatterConverter());
				exception.GetObjectData(info, context);
				manager.RegisterObject(exception, 1, info);
				manager.DoFixups();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Turns boxed call values into stack items typed by the method's declared parameter blocks.
	/// values must hold at least as many entries as there are blocks.
	/// </summary>
	StackItem[] BuildArguments (object[] values)
	{
		ArchiveBlock[] blocks;
		blocks = pu.bzs();
		var count = blocks.Length;
		var arguments = new StackItem[count];
		System.Type declaredType;
		System.Type actualType;
		for (var index = 0; index < count; ++index)
		{
			var value = values[index];
			declaredType = qs(blocks[index].aki(), false);
			actualType = null;
			var elementType = TypeUtilities.UnwrapElementType(declaredType);
			// For the special element types the declared type is kept even when a value is
			// present, so the runtime type of the value is ignored.
			if (elementType == TypeRegistry.aua || TypeRegistry.auf(elementType))
			{
				actualType = declaredType;
			}
			else
			{
				actualType = value != null ? value.GetType() : declaredType;
			}
			// Throws only when the value fits neither the declared type nor, for a by-ref
			// parameter, its element type. A non-by-ref mismatch still falls through to wrapping.
			if (value != null && !(declaredType.IsAssignableFrom(actualType)) && declaredType.IsByRef && !declaredType.GetElementType().IsAssignableFrom(actualType))
				throw new ArgumentException(string.Format(StringTable.ok(1857397561), actualType, declaredType));
			arguments[index] = ValueWrapper.WrapValue(value, actualType);
		}
		// For an instance method on a value type, the first argument is the receiver. It is
		// wrapped in a NestedValue so it is passed by address and not as a copy.
		if (!pu.bzw() && qs(pu.bzu(), false).IsValueType)
		{
			NestedValue wrapped = new NestedValue();
			wrapped.Inner(arguments[0]);
			arguments[0] = wrapped;
		}
		for (var index = 0; index < count; ++index)
		{
			// By-ref parameters are wrapped after the receiver step. This lets writes through the
			// argument reach the original item.
			if (blocks[index].ccw())
			{
				NestedValue wrapped = new NestedValue();
				wrapped.Inner(arguments[index]);
				arguments[index] = wrapped;
			}
		}
		return arguments;
	}

	bool IsOverriddenByThisType (MethodBase method)
	{
		if (!(method.IsVirtual))
			return false;
		if (qs(pu.bzu(), true).IsSubclassOf(method.DeclaringType))
			return true;
		return false;
	}

	/// <summary>
	/// The address wraps the local's own item, so stores through it change the local.
	/// </summary>
	void OpLoadLocalAddress (StackItem operand)
	{
		UInt16Value index = (UInt16Value) operand;
		NestedValue address = new NestedValue();
		address.Inner(qn[index.Number()]);
		ry(address);
	}

	void OpFinishChecked (StackItem operand)
	{
		sd(true);
	}

	/// <summary>
	/// When the method is one of the listed static Interlocked methods, takes the interpreter-wide
	/// monitor and records that in state.yq. The caller uses that flag to know it must exit the
	/// monitor.
	/// </summary>
	void AcquireInterlockedLock (ref LockState state, System.Reflection.MethodBase method, bool flag)
	{
		bool needsLock = false;
		if (method.DeclaringType == typeof(System.Threading.Interlocked) && method.IsStatic)
		{
			string name = method.Name;
			if (((name == StringTable.ok(1857396931) || name == StringTable.ok(1857396981)) || ((name == StringTable.ok(1857396963) || name == StringTable.ok(1857396755)) || (name == StringTable.ok(1857396736) || name == StringTable.ok(1857396784)))))
			{
				needsLock = true;
			}
		}
		if (needsLock)
		{
			// The empty try with the work in finally keeps a thread abort from landing between
			// Monitor.Enter and setting the flag. Such an abort would leave the lock held with no
			// record of it.
			try
			{
			}
			finally
			{
				Monitor.Enter(qi);
				state.yq = true;
			}
		}
	}

	void OpBinary (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		ry(re(left, right));
	}

	void OpSharedAlt (StackItem operand)
	{
		tu();
	}

	EmptyRecord ReadEmptyRecord (OperandReader reader)
	{
		EmptyRecord record = new EmptyRecord();
		record.md(reader.ajx());
		return record;
	}

	void OpLoadToken (StackItem operand)
	{
		int token = ((Int32Value) operand).Number();
		FieldItem item = qs(token);
		object handle;
		if (item.jc() == 0)
		{
			handle = cbf(item.byr());
		}
		else
		{
			switch (item.bys().GetTag())
			{
				case 3:
					handle = qs(token, true).TypeHandle;
					break;
				case 1:
					handle = cbe(token).MethodHandle;
					break;
				case 2:
					handle = cbg(token).FieldHandle;
					break;
				default:
					throw new InvalidOperationException();
			}
		}
		ObjectValue result = new ObjectValue();
		result.zt(handle);
		ry(result);
	}

	void OpMultiply (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		ry(Multiply(left, right, false, false));
	}

	/// <summary>
	/// The source is read as unsigned, so any negative integer overflows, even -1, since (uint)-1
	/// is 4294967295.
	/// </summary>
	void OpConvertToSByteUnsignedChecked (StackItem operand)
	{
		StackItem value;
		value = cav();
		sbyte result;
		switch (value.GetKind())
		{
			case 14:
				result = checked ((sbyte) ((uint) ((Int32Value) value).Number()));
				break;
			case 16:
				result = checked ((sbyte) ((ulong) ((Int64Value) value).jk()));
				break;
			case 8:
				result = checked ((sbyte) Convert.ToUInt64(((EnumValue) value).Value3()));
				break;
			case 19:
				result = checked ((sbyte) ((DoubleValue) value).Number());
				break;
			default:
				throw new InvalidOperationException();
		}
		Int32Value item = new Int32Value();
		item.Number(result);
		ry(item);
	}

	void OpLoadFive (StackItem operand)
	{
		Int32Value value = new Int32Value();
		value.Number(5);
		ry(value);
	}

	/// <summary>
	/// Loads the method body at position from stream, then interprets it with the given arguments
	/// and generic arguments.
	/// </summary>
	object Execute (Stream stream, int position, object[] arguments, Type[] typeArguments, Type[] methodArguments, object[] extra)
	{
		qd = stream;
		qs(stream, position, null);
		// The owner's static constructor is run before interpretation starts. An owner type that
		// cannot be resolved (InvalidOperationException) is skipped and does not fail the call.
		if (pu.bzw())
		{
			Type ownerType = null;
			try
			{
				ownerType = qs(pu.bzu(), false);
			}
			catch (InvalidOperationException)
			{
				ownerType = null;
			}
			if (ownerType != null)
				RuntimeHelpers.RunClassConstructor(ownerType.TypeHandle);
		}
		return qs(arguments, typeArguments, methodArguments, extra);
	}

	void OpTypedByte (StackItem operand)
	{
		cbr(typeof (byte));
	}

	/// <summary>
	/// Resolves a type token, either through pg or from a descriptor. cacheable is set to false for
	/// generic-parameter and constructed-generic results, because those depend on the current
	/// generic arguments.
	/// </summary>
	Type ResolveTypeToken (int token, FieldItem item, ref Boolean cacheable, bool flag)
	{
		if (item.jc() == 0)
			return pg.ResolveType(item.byr());
		FieldDescriptor descriptor = (FieldDescriptor) item.bys();
		if (descriptor.IsRequired())
		{
			Type resolved;

			// A descriptor for a generic parameter names its position through MaxLength or
			// MinLength, with -1 meaning unused. The matching argument array must be set, or this
			// throws.
			if (descriptor.MaxLength() != -1)
			{
				if (pl == null)
					throw new InvalidOperationException(StringTable.ok(1857397133));
				resolved = pl[descriptor.MaxLength()];
			}
			else if (descriptor.MinLength() != -1)
			{
				if (ps == null)
					throw new InvalidOperationException(StringTable.ok(1857397180));
				resolved = ps[descriptor.MinLength()];
			}
			else
				throw new Exception();
			// Array, pointer and by-ref suffixes in the label are reapplied to the substituted
			// argument.
			SpecStack<TypeArgument> specs = TypeUtilities.ParseTypeSpecs(descriptor.Label());
			resolved = TypeUtilities.ApplyTypeSpecs(resolved, specs);
			cacheable = false;
			return resolved;
		}
		else
		{
			Type resolved;
			string typeName;
			typeName = descriptor.Label();
			resolved = Type.GetType(typeName);
			if (resolved == null)
			{
				// The label is assumed to be "type, assembly". The split happens at the first
				// comma, so a label with no comma throws from Substring.
				var separator = typeName.IndexOf(',');
				var shortName = typeName.Substring(0, separator);
				var assemblyName = typeName.Substring(separator + 1).Trim();
				var ownAssembly = TypeRegistry.aue;
				if (assemblyName.Equals(ownAssembly.FullName, StringComparison.Ordinal))
				{
					resolved = ownAssembly.GetType(shortName);
				}
				else
				{
					foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
					{
						string location = null;
						try
						{
							location = assembly.Location;
						}
						catch (NotSupportedException)
						{
						}
						// Only assemblies with no file location are matched by full name here.
						// Assemblies loaded from disk are left to Type.GetType above.
						if (string.IsNullOrEmpty(location) && assembly.FullName.Equals(assemblyName, StringComparison.Ordinal))
						{
							resolved = assembly.GetType(shortName);
							if (resolved != null)
								break;
						}
					}
				}
				if (resolved == null && shortName.StartsWith(StringTable.ok(1857397167), StringComparison.Ordinal) && shortName.Contains(StringTable.ok(1857397237)))
				{
					try
					{
						foreach (var candidate in System.Reflection.Assembly.Load(assemblyName).GetTypes())
						{
							if (candidate.FullName == shortName)
							{
								resolved = candidate;
								break;
							}
						}
					}
					catch { }
				}
			}
			// IsHidden marks a constructed generic. Its arguments are resolved recursively, and
			// the definition is rebuilt with them, keeping any array or by-ref suffixes of the
			// resolved type.
			if (!(descriptor.IsHidden()))
				return resolved;
			Type[] genericArguments;
			genericArguments = new Type[descriptor.Items().Length];
			for (int index = 0; index < descriptor.Items().Length; ++index)
			{
				genericArguments[index] = qs(descriptor.Items() [index].byr(), flag);
			}
			if (genericArguments != null)
			{
				Type definition = TypeUtilities.GetRootType(resolved).GetGenericTypeDefinition();
				SpecStack<TypeArgument> specs = TypeUtilities.GetTypeSpecs(resolved);
				resolved = definition.MakeGenericType(genericArguments);
				resolved = TypeUtilities.ApplyTypeSpecs(resolved, specs);
			}
			cacheable = false;
			return resolved;
		}
	}

	/// <summary>
	/// The left operand's kind decides the comparison. An enum on either side is converted to an
	/// integer, and an Int32Value right operand is widened when the left is 64-bit. Kinds not
	/// listed return false.
	/// </summary>
	static bool IsLessThan (StackItem left, StackItem right)
	{
		bool result = false;
		switch (left.GetKind())
		{
			case 14:
				if (right.GetKind() == 8)
				{
					var converted = new Int32Value();
					converted.Number(Convert.ToInt32(((EnumValue) right).Value3()));
					return IsLessThan(left, converted);
				}
				result = (((Int32Value) left).Number() < ((Int32Value) right).Number());
				break;
			case 16:
				if (right.GetKind() == 8)
				{
					var converted = new Int64Value();
					converted.jk(Convert.ToInt64(((EnumValue) right).Value3()));
					return IsLessThan(left, converted);
				}
				if (right.GetKind() == 14)
				{
					var widened = new Int64Value();
					widened.jk((((Int32Value) right).Number()));
					return IsLessThan(left, widened);
				}
				result = (((Int64Value) left).jk() < ((Int64Value) right).jk());
				break;
			case 8:
				var wide = new Int64Value();
				wide.jk(Convert.ToInt64(((EnumValue) left).Value3()));
				return IsLessThan(wide, right);
			case 19:
				result = (((DoubleValue) left).Number() < ((DoubleValue) right).Number());
				break;
		}
		return result;
	}

	void OpCallIndirect (StackItem operand)
	{
		MethodBase method = ((MethodHandleValue) cav()).arq();
		qs(method, false);
	}

	/// <summary>
	/// The top two bits of the operand are flags. For example, 0x80000005 means a method call on
	/// token 5 with the second flag clear. Bit 31 selects a method call, bit 30 is passed on, and
	/// the remaining bits are the token.
	/// </summary>
	void OpInvokeToken (StackItem operand)
	{
		int token = ((Int32Value) operand).Number();
		bool isMethod = (token & (1 << 31)) != 0;
		bool flag = (token & (1 << 30)) != 0;
		token &= ~((1 << 31) + (1 << 30));
		if (isMethod)
		{
			qs(token, null, null, flag);
		}
		else
		{
			IntRange range;
			range = (IntRange) qs(token).bys();
			qs(range);
		}
	}

	/// <summary>
	/// The source is reinterpreted as unsigned before the checked widening. An Int32 of -1 becomes
	/// 4294967295, which fits in IntPtr on 64-bit but overflows on 32-bit.
	/// </summary>
	void OpConvertToIntPtrUnsignedChecked (StackItem operand)
	{
		StackItem value = cav();
		IntPtr pointer;
		switch (value.GetKind())
		{
			case 14:
				pointer = new IntPtr(checked ((long) (uint) ((Int32Value) value).Number()));
				break;
			case 16:
				pointer = new IntPtr(checked ((long) (ulong) ((Int64Value) value).jk()));
				break;
			case 8:
				pointer = new IntPtr(checked ((long) Convert.ToUInt64(((EnumValue) value).Value3())));
				break;
			case 19:
				pointer = new IntPtr(checked ((long) ((DoubleValue) value).Number()));
				break;
			default:
				throw new InvalidOperationException();
		}
		IntPtrValue item = new IntPtrValue();
		item.Pointer(pointer);
		ry(item);
	}

	void OpStoreSlotZero (StackItem operand)
	{
		StoreSlot(0);
	}

	/// <summary>
	/// Multiplies two numeric items after bringing them to a common width. Int32 with Int64 widens
	/// to Int64. Enums become Int32 or Int64 according to their backing type. Doubles multiply only
	/// with doubles.
	/// </summary>
	StackItem Multiply (StackItem left, StackItem right, bool checkOverflow, bool unsigned)
	{
		if (left.GetKind() == 14)
		{
			if (right.GetKind() == 14)
			{
				if (unsigned)
				{
					// In unsigned mode the bits are reinterpreted, so checked overflow is tested
					// against the uint range. For example, 65536 * 65536 overflows, while
					// unchecked it gives 0.
					uint first = ((uint) ((Int32Value) left).Number());
					uint second = ((uint) ((Int32Value) right).Number());
					uint product;
					if (checkOverflow)
						product = checked (first * second);
					else
						product = first * second;
					Int32Value item = new Int32Value();
					item.Number((int) product);
					return item;
				}
				else
				{
					int first = ((Int32Value) left).Number();
					int second = ((Int32Value) right).Number();
					int product;
					if (checkOverflow)
					{
						product = checked (first * second);
					}
					else
						product = first * second;
					Int32Value item = new Int32Value();
					item.Number(product);
					return item;
				}
			}
			if (right.GetKind() == 16)
			{
				Int64Value widened = new Int64Value();
				widened.jk((((Int32Value) left).Number()));
				return qs(widened, right, checkOverflow, unsigned);
			}
			if (right.GetKind() == 8)
			{
				var underlying = Enum.GetUnderlyingType(right.GetBoxed().GetType());
				if (underlying == typeof (long) || underlying == typeof (ulong))
				{
					Int64Value widened = new Int64Value();
					widened.jk((((Int32Value) left).Number()));
					Int64Value converted = new Int64Value();
					converted.jk(Convert.ToInt64(right.GetBoxed()));
					return qs(widened, converted, checkOverflow, unsigned);
				}
				else
				{
					Int32Value converted = new Int32Value();
					converted.Number(Convert.ToInt32(right.GetBoxed()));
					return Multiply(left, converted, checkOverflow, unsigned);
				}
			}
		}
		if (left.GetKind() == 16)
		{
			if (right.GetKind() == 16)
			{
				return qs(left, right, checkOverflow, unsigned);
			}
			if (right.GetKind() == 14)
			{
				var first = left;
				Int64Value widened = new Int64Value();
				widened.jk((((Int32Value) right).Number()));
				return qs(first, widened, checkOverflow, unsigned);
			}
			if (right.GetKind() == 8)
			{
				var underlying = Enum.GetUnderlyingType(right.GetBoxed().GetType());
				if (underlying == typeof (long) || underlying == typeof (ulong))
				{
					var first = left;
					Int64Value converted = new Int64Value();
					converted.jk(Convert.ToInt64(right.GetBoxed()));
					return qs(first, converted, checkOverflow, unsigned);
				}
				else
				{
					var first = left;
					Int32Value converted = new Int32Value();
					converted.Number(Convert.ToInt32(right.GetBoxed()));
					return Multiply(first, converted, checkOverflow, unsigned);
				}
			}
		}
		if (left.GetKind() == 19 && right.GetKind() == 19)
		{
			DoubleValue product = new DoubleValue();
			product.Number(((DoubleValue) left).Number() * ((DoubleValue) right).Number());
			return product;
		}
		else if (left.GetKind() == 8)
		{
			var underlying = Enum.GetUnderlyingType(left.GetBoxed().GetType());
			if (underlying == typeof (long) || underlying == typeof (ulong))
			{
				Int64Value wide = new Int64Value();
				wide.jk(Convert.ToInt64(left.GetBoxed()));
				return Multiply(wide, right, checkOverflow, unsigned);
			}
			else
			{
				Int32Value narrow = new Int32Value();
				narrow.Number(Convert.ToInt32(left.GetBoxed()));
				return Multiply(narrow, right, checkOverflow, unsigned);
			}
		}
		throw new InvalidOperationException();
	}

	void OpStoreSlotTwo (StackItem operand)
	{
		StoreSlot(2);
	}

	void OpBranchIfMatch (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		if (qo(left, right))
		{
			uint target;
			target = ((JumpTarget) operand).akn();
			qs(target);
		}
	}

	void OpTypedDefault (StackItem operand)
	{
		cbr(TypeRegistry.aua);
	}

	/// <summary>
	/// Reference-kind values replace the slot item outright. Any other value is copied into the
	/// existing slot item, so holders of that item see the new value.
	/// </summary>
	void StoreSlot (int slot)
	{
		StackItem value;
		value = cav();
		if (value is ObjectBase)
		{
			pj[slot] = value;
			return;
		}
		pj[slot].CopyFrom(value);
	}

	/// <summary>
	/// Results that come from the descriptor are cached per token under a lock on the cache.
	/// Results resolved through pg are returned without being stored.
	/// </summary>
	string ResolveString (int token)
	{
		lock (pm)
		{
			object cached;
			if (pm.TryGetValue(token, out cached))
			{
				return (string) cached;
			}
			FieldItem item = qs(token);
			if (item.jc() == 0)
			{
				return pg.ResolveString(item.byr());
			}
			string text = ((StringTokenSource) item.bys()).aul();
			pm.Add(token, text);
			return text;
		}
	}

	void OpBranchUnlessMatch (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		if (!(cax(left, right)))
		{
			uint target;
			target = ((JumpTarget) operand).akn();
			qs(target);
		}
	}

	/// <summary>
	/// Truth follows the operand's kind: nonzero for integers and pointers, non-null for objects,
	/// and Convert.ToBoolean for enums. For kinds not listed, a non-null boxed value counts as
	/// true.
	/// </summary>
	void OpBranchIfTrue (StackItem operand)
	{
		StackItem value;
		value = cav();
		bool isTrue = false;
		switch (value.GetKind())
		{
			case 14:
				isTrue = ((Int32Value) value).Number() != 0;
				break;
			case 16:
				isTrue = ((Int64Value) value).jk() != 0;
				break;
			case 23:
				isTrue = ((IntPtrValue) value).Pointer() != IntPtr.Zero;
				break;
			case 6:
				isTrue = ((UIntPtrValue) value).jn() != UIntPtr.Zero;
				break;
			case 8:
				isTrue = Convert.ToBoolean(((EnumValue) value).Value3());
				break;
			case 21:
				isTrue = ((ObjectValue) value).zt() != null;
				break;
			default:
				isTrue = value.GetBoxed() != null;
				break;
		}

		if (isTrue)
		{
			uint target;
			target = ((JumpTarget) operand).akn();
			qs(target);
		}
	}

	/// <summary>
	/// The result is sign-extended back into an Int32Value, so 200 converted unchecked becomes -56.
	/// Enum sources go through UInt64.
	/// </summary>
	void ConvertToSByte (bool checkOverflow)
	{
		StackItem value = cav();
		sbyte result;
		switch (value.GetKind())
		{
			case 14:
				if (checkOverflow)
					result = checked ((sbyte) ((Int32Value) value).Number());
				else
					result = (sbyte) ((Int32Value) value).Number();
				break;
			case 16:
				if (checkOverflow)
					result = checked ((sbyte) ((Int64Value) value).jk());
				else
					result = (sbyte) ((Int64Value) value).jk();
				break;
			case 8:
				if (checkOverflow)
					result = checked ((sbyte) Convert.ToUInt64(((EnumValue) value).Value3()));
				else
					result = (sbyte) Convert.ToUInt64(((EnumValue) value).Value3());
				break;
			case 19:
				if (checkOverflow)
					result = checked ((sbyte) ((DoubleValue) value).Number());
				else
					result = (sbyte) ((DoubleValue) value).Number();
				break;
			default:
				throw new InvalidOperationException();
		}

		Int32Value item = new Int32Value();
		item.Number((int) result);
		ry(item);
	}

	void OpCompareGreaterUnordered (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		Int32Value result = new Int32Value();
		result.Number(IsGreaterUnordered(left, right) ? 1 : 0);
		ry(result);
	}

	void OpCheckedBinary (StackItem operand)
	{
		StackItem left, right;
		right = cav();
		left = cav();
		ry(qz(left, right, true));
	}

	/// <summary>
	/// A pending constrained type in pz redirects the call to that type's matching method when one
	/// exists. pz is cleared so the constraint applies to this call only.
	/// </summary>
	void OpCallVirtual (StackItem operand)
	{
		Int32Value token = (Int32Value) operand;
		MethodBase method;
		method = cbe(token.Number());
		if (pz != null)
		{
			var parameters = method.GetParameters();
			var parameterTypes = new Type[parameters.Length];
			var index = 0;
			foreach (var parameter in parameters)
			{
				parameterTypes[index++] = parameter.ParameterType;
			}
			var constrained = pz.GetMethod(method.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.GetProperty | BindingFlags.SetProperty, null, parameterTypes, null);
			if (constrained != null)
				method = constrained;
			pz = null;
		}
		qs(method, true);
	}

	void OpLoadLength (StackItem operand)
	{
		System.Array array = (System.Array) cav().GetBoxed();
		Int32Value length = new Int32Value();
		length.Number(array.Length);
		ry(length);
	}

	void OpNotSupportedAlt (StackItem operand)
	{
		throw new NotSupportedException(StringTable.ok(1857398546));
	}

	void OpTypedDefaultAlt (StackItem operand)
	{
		qo(TypeRegistry.aua);
	}

	/// <summary>
	/// Unsigned or unordered greater-than. Integers compare as unsigned, so -1 &gt; 1 holds, and
	/// any NaN operand yields true. For pointers, objects and references the test becomes
	/// inequality, which is how a comparison against null is expressed.
	/// </summary>
	static bool IsGreaterUnordered (StackItem left, StackItem right)
	{
		bool result = false;
		int kind = left.GetKind();
		switch (kind)
		{
			case 14:
				result = ((uint) ((Int32Value) left).Number()) > ((uint) ((Int32Value) right).Number());
				break;
			case 16:
				result = ((ulong) ((Int64Value) left).jk()) > ((ulong) ((Int64Value) right).jk());
				break;
			case 19:
				double first = ((DoubleValue) left).Number();
				double second = ((DoubleValue) right).Number();
				result = first > second || double.IsNaN(first) || double.IsNaN(second);
				break;
			case 23:
				if (right.GetKind() == 21 && right.GetBoxed() == null)
				{
					result = ((IntPtrValue) left).Pointer() != System.IntPtr.Zero;
				}
				else
				{
					result = ((System.IntPtr) ((IntPtrValue) left).Pointer()) != ((IntPtrValue) right).Pointer();
				}
				break;
			case 6:
				if (right.GetKind() == 21 && right.GetBoxed() == null)
				{
					result = ((UIntPtrValue) left).jn() != System.UIntPtr.Zero;
				}
				else
				{
					result = ((System.UIntPtr) ((UIntPtrValue) left).jn()) != ((UIntPtrValue) right).jn();
				}
				break;
			case 21:
				result = ((ObjectValue) left).zt() != ((ObjectValue) right).zt();
				break;
			case 12:
				if (right.GetKind() == 21 && right.GetBoxed() == null)
					result = true;
				else
					result = ((ObjectRefValue) left).Value() != ((ObjectRefValue) right).Value();
				break;
			case 8:
				long leftValue;
				leftValue = Convert.ToInt64(((EnumValue) left).Value3());
				long rightValue;
				if (right.GetKind() == 14)
				{
					rightValue = ((Int32Value) right).Number();
				}
				else
				{
					rightValue = Convert.ToInt64(((EnumValue) right).Value3());
				}
				// Enums compare signed, unlike the integer cases above.
				result = leftValue > rightValue;
				break;
			default:
				result = left.GetBoxed() != right.GetBoxed();
				break;
		}
		return result;
	}

	void OpLoadMinusOne (StackItem operand)
	{
		Int32Value value = new Int32Value();
		value.Number(-1);
		ry(value);
	}

	void OpPushOperandAlt (StackItem operand)
	{
		ry(operand);
	}

	void OpFinish (StackItem operand)
	{
		sd();
	}

	void OpNop (StackItem operand)
	{
	}

	static partial class DelegateFactory
	{
		static readonly Dictionary<MethodBase, KeyValuePair<Type, MethodInfo>> delegateTypes = new Dictionary<MethodBase, KeyValuePair<Type, MethodInfo>>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object CreateDelegate (object target, MethodBase method, out MethodInfo invoke)
		{
			var entry = ys(method);
			var result = (Delegate) System.Activator.CreateInstance(entry.Key, new object[]{target, method.MethodHandle.GetFunctionPointer()});
			invoke = entry.Value;
			return result;
		}
	}
	[Serializable]

	sealed class ComparisonHolder
	{
		public static readonly ComparisonHolder Instance = new ComparisonHolder();
		public static Comparison<ValueEntry> SortComparison;
	}

	sealed class ValueHandlerPair
	{
		public ExceptionInfo Handler;
		public CallContext Context;

		public ValueHandlerPair (ExceptionInfo handler, CallContext context)
		{
			Handler = handler;
			Context = context;
		}
	}

	/// <summary>
	/// Sorts items in place using keys that pair each item with its original index. The index lets
	/// the comparer order equal items by their original position.
	/// </summary>
	public static void StableSort<T> (T[] items, Comparison<T> comparison)
	{
		var keys = new KeyValuePair<int, T>[items.Length];
		for (var index = 0; index < items.Length; ++index)
		{
			keys[index] = new KeyValuePair<int, T>(index, items[index]);
		}
		Array.Sort(keys, items, new IndexedComparer<T>(comparison));
	}

	void OpLoadSlotZeroCopy (StackItem operand)
	{
		ry(pj[0].__n9d113943bfe837db4f70acef());
	}

	/// <summary>
	/// Builds the operand item for an operand-type code. Code 1 has no operand. Code 8 is a count
	/// followed by that many Int32 targets. Unknown codes throw.
	/// </summary>
	StackItem ReadOperand (OperandReader reader, int operandType)
	{
		switch (operandType)
		{
			case 1:
				return null;
			case 10:
				SByteValue signedByte = new SByteValue();
				signedByte.Number(reader.ccg());
				return signedByte;
			case 6:
			case 11:
				Int32Value int32 = new Int32Value();
				int32.Number(reader.ajx());
				return int32;
			case 2:
				Int64Value int64 = new Int64Value();
				int64.jk(reader.cck());
				return int64;
			case 5:
			case 9:
				ByteValue byteValue = new ByteValue();
				byteValue.zn(reader.ccf());
				return byteValue;
			case 4:
			case 7:
				UInt16Value uint16 = new UInt16Value();
				uint16.Number(reader.ccn());
				return uint16;
			case 12:
				FunctionPointerValue pointer = new FunctionPointerValue();
				pointer.akk(reader.ccp());
				return pointer;
			case 3:
				DoubleValue number = new DoubleValue();
				number.Number(reader.ccq());
				return number;
			case 0:
				JumpTarget jump = new JumpTarget();
				jump.akn(reader.ccj());
				return jump;
			case 8:
				var count = reader.ajx();
				var targets = new Int32Value[count];
				for (var index = 0; index < count; ++index)
				{
					Int32Value target = new Int32Value();
					target.Number(reader.ajx());
					targets[index] = target;
				}
				ArrayValue table = new ArrayValue();
				table.apo(targets);
				return table;
		}
		throw new System.Exception(StringTable.ok(1857397669));
	}

}
