/*
 * Builds at run time a class that implements interface T and forwards each public method of T to a
 * target object without waiting for the call to finish. For each method, a helper type is emitted
 * whose public fields hold the target and the arguments, and whose Run method makes the real call.
 * The proxy method fills a new helper and queues its Run, either on a WPF Dispatcher or on the
 * thread pool, then returns at once; a non-void method yields its return type's default value
 * rather than the target's result. Each createProxy call builds a fresh dynamic assembly and set
 * of types.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Threading;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
	/// <summary>
	/// 	Provides static methods to create thread safe proxies for an object
	/// </summary>
	public sealed class ThreadProxyFactory
	{
		/// <summary>
		/// Private constructor, so no instance can be created from outside the class.
		/// </summary>
		private ThreadProxyFactory()
		{
		}

		/// <summary>
		/// 	Create a new thread safe proxy object based on the target using the Dispatcher to control execution
		/// </summary>
		/// <param name="target">Object to base proxy on</param>
		/// <typeparam name="T">Type of the target object</typeparam>
		/// <returns>Thread safe proxy object</returns>
		public static T createProxy<T>(T target, Dispatcher dispatcher)
		{
			{
				Type targetType = typeof (T);
				Type dispatcherType = typeof (Dispatcher);
				// Picks the BeginInvoke overload that takes a priority and a delegate; the emitted
				// proxy methods call it to queue each Run without blocking the caller.
				MethodInfo dispatcherMethod = dispatcherType.GetMethod("BeginInvoke",
																	   new Type[]
																		{typeof (DispatcherPriority), typeof (Delegate)});

				// A new run-only dynamic assembly is defined on every call, so repeated calls
				// produce separate proxy types even though the type names repeat.
				AssemblyBuilder an =
					AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("WorkerThreadProxyAssembly"),
																  AssemblyBuilderAccess.Run);
				ModuleBuilder mb = an.DefineDynamicModule("WorkerThreadProxyAssembly.DispatcherThreadProxyModule");

				#region Delegate

				// A void () delegate type is built here because BeginInvoke needs a Delegate that
				// wraps Run; its constructor takes the target object and a function pointer, which
				// the proxy supplies with Ldloc_0 and Ldftn.
				TypeBuilder delegateBld = mb.DefineType("ThreadProxyFactoryNamespace.0DispatcherDelegate",
														TypeAttributes.AutoClass | TypeAttributes.Sealed | TypeAttributes.Public,
														typeof (MulticastDelegate));
				ConstructorBuilder delCons = delegateBld.DefineConstructor(MethodAttributes.RTSpecialName |
																		   MethodAttributes.HideBySig |
																		   MethodAttributes.SpecialName |
																		   MethodAttributes.FamANDAssem | MethodAttributes.Family,
																		   CallingConventions.Standard, new Type[] {typeof (object), typeof (IntPtr)});
				// As for any delegate type, the constructor and the Invoke, BeginInvoke and
				// EndInvoke members get no IL body; the implementation flags leave them to the
				// runtime.
				delCons.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
				MethodBuilder delInvoke = delegateBld.DefineMethod("Invoke", MethodAttributes.Virtual | MethodAttributes.HideBySig |
																			 MethodAttributes.VtableLayoutMask |
																			 MethodAttributes.FamANDAssem | MethodAttributes.Family, typeof (void), new Type[0]);
				delInvoke.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
				MethodBuilder delBeginInvoke = delegateBld.DefineMethod("BeginInvoke", MethodAttributes.Virtual |
																					   MethodAttributes.HideBySig | MethodAttributes.VtableLayoutMask |
																					   MethodAttributes.FamANDAssem | MethodAttributes.Family, typeof (IAsyncResult),
																		new Type[] {typeof (AsyncCallback), typeof (object)});
				delBeginInvoke.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
				MethodBuilder delEndInvoke = delegateBld.DefineMethod("EndInvoke",
																	  MethodAttributes.Virtual | MethodAttributes.HideBySig |
																	  MethodAttributes.VtableLayoutMask |
																	  MethodAttributes.FamANDAssem | MethodAttributes.Family, typeof (void), new Type[] {typeof (IAsyncResult)});
				delEndInvoke.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);

				// Finished here so the delegate type exists before any proxy method runs and
				// constructs it.
				delegateBld.CreateType();

				#endregion

				// The proxy derives from object and lists T as an implemented interface, so T has
				// to be an interface type. Its two private fields hold the wrapped object and the
				// dispatcher.
				TypeBuilder proxyTypeBld = mb.DefineType("ThreadProxyFactoryNamespace.0ClassProxy", TypeAttributes.Public, typeof (object),
														 new Type[] {targetType});
				FieldBuilder fbProxyTarget = proxyTypeBld.DefineField("target", targetType, FieldAttributes.Private);
				FieldBuilder fbProxyDispatcher = proxyTypeBld.DefineField("dispatcher", dispatcherType, FieldAttributes.Private);

				#region Create constructor
				// Emitted constructor (T target, Dispatcher dispatcher): it calls object's
				// constructor, then stores argument 1 and argument 2 in the fields. The
				// Activator.CreateInstance call at the end relies on this parameter order.
				var consBld = proxyTypeBld.DefineConstructor(MethodAttributes.RTSpecialName | MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName, CallingConventions.HasThis, new[] {targetType, dispatcherType});

				ILGenerator consBldGen = consBld.GetILGenerator();
				consBldGen.Emit(OpCodes.Ldarg_0);
				consBldGen.Emit(OpCodes.Call, typeof (object).GetConstructor(new Type[] {}));
				consBldGen.Emit(OpCodes.Ldarg_0);
				consBldGen.Emit(OpCodes.Ldarg_1);
				consBldGen.Emit(OpCodes.Stfld, fbProxyTarget);
				consBldGen.Emit(OpCodes.Ldarg_0);
				consBldGen.Emit(OpCodes.Ldarg_2);
				consBldGen.Emit(OpCodes.Stfld, fbProxyDispatcher);
				consBldGen.Emit(OpCodes.Ret);
				#endregion Create constructor


				#region Helper classes
				// Every public method of T gets a helper class holding its arguments and a proxy
				// method that queues the call; the helper type name carries the method's metadata
				// token, so overloads get distinct helper types.
				foreach (MethodInfo mi in targetType.GetMethods())
				{
					// Parameter types are copied so the proxy method can be declared with the same
					// signature as mi.
					ParameterInfo[] parameters = mi.GetParameters();
					Type[] fieldTypes = new Type[parameters.Length];

					for (int i = 0; i < parameters.Length; i++)
					{
						fieldTypes[i] = parameters[i].ParameterType;
					}

					//Create Run helper type
					{
						//Class
						string typeName = "ThreadProxyFactoryNamespace.00Class" + mi.Name + mi.MetadataToken;
						TypeBuilder runTypeBld = mb.DefineType(typeName, TypeAttributes.Public);
						// consBld is reused from here on: it now holds the helper's default
						// constructor, which the proxy method's Newobj below calls.
						consBld = runTypeBld.DefineDefaultConstructor(MethodAttributes.Public);

						//Run method
						MethodBuilder mbRun = runTypeBld.DefineMethod("Run", MethodAttributes.HideBySig | MethodAttributes.FamANDAssem | MethodAttributes.Family,
																		CallingConventions.HasThis, typeof (void),
																		new Type[] {});
						// Run's body pushes the stored target, then each stored argument in
						// parameter order, and calls mi virtually. The target comes first, which
						// is the stack order Callvirt expects.
						consBldGen = mbRun.GetILGenerator();
						consBldGen.Emit(OpCodes.Ldarg_0);
						// The leading digit keeps this field name from colliding with the
						// parameter-named fields, since a C# parameter name cannot start with a
						// digit.
						FieldBuilder fbRunTarget = runTypeBld.DefineField("0target", targetType, FieldAttributes.Public);
						consBldGen.Emit(OpCodes.Ldfld, fbRunTarget);
						FieldBuilder[] fbRun = new FieldBuilder[parameters.Length];
						for (int i = 0; i < parameters.Length; i++)
						{
							ParameterInfo pi = parameters[i];
							fbRun[i] = runTypeBld.DefineField(pi.Name, pi.ParameterType, FieldAttributes.Public);
							consBldGen.Emit(OpCodes.Ldarg_0);
							consBldGen.Emit(OpCodes.Ldfld, fbRun[i]);
						}
						consBldGen.Emit(OpCodes.Callvirt, mi);
						// The result has no consumer, so it is popped to leave an empty stack at
						// Ret.
						if (mi.ReturnType != typeof (void))
						{
							consBldGen.Emit(OpCodes.Pop);
						}
						consBldGen.Emit(OpCodes.Ret);

						Type runType = runTypeBld.CreateType();

						//Proxy method
						MethodBuilder proxyMethodBld = proxyTypeBld.DefineMethod(mi.Name, MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final |
																				 MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.VtableLayoutMask,
																				 CallingConventions.HasThis,
																				 mi.ReturnType, fieldTypes);
						// The proxy method takes mi's name, return type and parameter types. Its
						// flags combine to public, final, virtual and new-slot, which lets it
						// implicitly implement the interface method. Its body creates a helper in
						// local 0 and copies the target into it.
						consBldGen = proxyMethodBld.GetILGenerator();
						consBldGen.DeclareLocal(runType);

						consBldGen.Emit(OpCodes.Newobj, consBld);
						consBldGen.Emit(OpCodes.Stloc_0);

						consBldGen.Emit(OpCodes.Ldloc_0);
						consBldGen.Emit(OpCodes.Ldarg_0);
						consBldGen.Emit(OpCodes.Ldfld, fbProxyTarget);
						consBldGen.Emit(OpCodes.Stfld, fbRunTarget);
						// Copies each argument into its helper field. Argument 0 is this, so
						// argument i goes to field i - 1. Example: for Save(a, b, c, d), a to c
						// use the short forms Ldarg_1 to Ldarg_3, and d uses Ldarg with index 4.
						for (short i = 1; i <= fbRun.Length; i++)
						{
							consBldGen.Emit(OpCodes.Ldloc_0);
							if (i <= 3)
							{
								switch (i)
								{
									case 1:
										consBldGen.Emit(OpCodes.Ldarg_1);
										break;
									case 2:
										consBldGen.Emit(OpCodes.Ldarg_2);
										break;
									case 3:
										consBldGen.Emit(OpCodes.Ldarg_3);
										break;
								}
							}
							else
							{
								consBldGen.Emit(OpCodes.Ldarg, i);
							}
							consBldGen.Emit(OpCodes.Stfld, fbRun[i - 1]);
						}

						consBldGen.Emit(OpCodes.Ldarg_0);
						consBldGen.Emit(OpCodes.Ldfld, fbProxyDispatcher);
						// Stack for BeginInvoke: the dispatcher, the priority constant 9, then a
						// new delegate built from the helper instance and a pointer to its Run
						// method.
						consBldGen.Emit(OpCodes.Ldc_I4_S, (sbyte) 9);
						consBldGen.Emit(OpCodes.Ldloc_0);
						consBldGen.Emit(OpCodes.Ldftn, mbRun);
						consBldGen.Emit(OpCodes.Newobj, delCons);
						// BeginInvoke returns at once, and its operation object is popped. Run
						// executes later on the dispatcher's thread, so any exception it throws
						// surfaces there, not in the caller.
						consBldGen.Emit(OpCodes.Callvirt, dispatcherMethod);
						consBldGen.Emit(OpCodes.Pop);
						// For a non-void method, a fresh, never-assigned local is loaded, so the
						// caller gets the return type's default value (null, zero or false).
						if (mi.ReturnType != typeof (void))
						{
							consBldGen.Emit(OpCodes.Ldloc, consBldGen.DeclareLocal(mi.ReturnType));
						}
						consBldGen.Emit(OpCodes.Ret);
					}
				}
				#endregion Helper classes

				Type proxyType = proxyTypeBld.CreateType();

				// Matches the emitted two-argument constructor; the cast succeeds because the
				// proxy type implements T.
				object proxyObj = Activator.CreateInstance(proxyType, new object[] {target, dispatcher});

				return (T) proxyObj;
			}
		}

		/// <summary>
		/// 	Create a new thread safe proxy object based on the target using a separate thread pool thread for each call
		/// </summary>
		/// <param name="target">Object to base proxy on</param>
		/// <typeparam name="T">Type of the target object</typeparam>
		/// <returns>Thread safe proxy object</returns>
		public static T createProxy<T>(T target)
		{
			{
				Type targetType = typeof (T);
				// WaitCallback's constructor takes the target object and a function pointer, the
				// same pair the emitted code pushes with Ldloc_0 and Ldftn.
				ConstructorInfo waitHandlerCons = typeof (WaitCallback).GetConstructor(new Type[] {typeof (object), typeof (IntPtr)});
				MethodInfo queueUserWorkItemMethod = typeof (ThreadPool).GetMethod("QueueUserWorkItem", new Type[] {typeof (WaitCallback)});

				AssemblyBuilder an =
					AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("WorkerThreadProxyAssembly"),
																  AssemblyBuilderAccess.Run);
				ModuleBuilder mb = an.DefineDynamicModule("WorkerThreadProxyAssembly.WorkerThreadProxyModule");

				// As in the dispatcher variant, T is implemented as an interface. Only the target
				// is stored, because queuing on the thread pool needs no dispatcher.
				TypeBuilder proxyTypeBld = mb.DefineType("ThreadProxyFactoryNamespace.0ClassProxy", TypeAttributes.Public, typeof (object),
														 new Type[] {targetType});
				FieldBuilder fbProxyTarget = proxyTypeBld.DefineField("target", targetType, FieldAttributes.Private);

				#region Create constructor
				// Constructor (T target): it calls object's constructor, then stores argument 1 in
				// the target field.
				var consBld = proxyTypeBld.DefineConstructor(MethodAttributes.RTSpecialName | MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName, CallingConventions.HasThis, new[] {targetType});

				ILGenerator consBldGen = consBld.GetILGenerator();
				consBldGen.Emit(OpCodes.Ldarg_0);
				consBldGen.Emit(OpCodes.Call, typeof (object).GetConstructor(new Type[] {}));
				consBldGen.Emit(OpCodes.Ldarg_0);
				consBldGen.Emit(OpCodes.Ldarg_1);
				consBldGen.Emit(OpCodes.Stfld, fbProxyTarget);
				consBldGen.Emit(OpCodes.Ret);
				#endregion Create constructor


				#region Helper classes
				foreach (MethodInfo mi in targetType.GetMethods())
				{
					ParameterInfo[] parameters = mi.GetParameters();
					Type[] fieldTypes = new Type[parameters.Length];

					for (int i = 0; i < parameters.Length; i++)
					{
						fieldTypes[i] = parameters[i].ParameterType;
					}

					//Create Run helper type
					{
						//Class
						string typeName = "ThreadProxyFactoryNamespace.00Class" + mi.Name + mi.MetadataToken;
						TypeBuilder runTypeBld = mb.DefineType(typeName, TypeAttributes.Public);
						consBld = runTypeBld.DefineDefaultConstructor(MethodAttributes.Public);

						//Run method
						MethodBuilder mbRun = runTypeBld.DefineMethod("Run", MethodAttributes.HideBySig | MethodAttributes.FamANDAssem | MethodAttributes.Family,
						                                                CallingConventions.HasThis, typeof (void),
						                                                new[] {typeof (object)});
						// Run takes one object parameter so that it fits WaitCallback's void
						// (object) signature. The state argument is ignored; argument 0 is still
						// the helper instance, so the body matches the dispatcher variant.
						consBldGen = mbRun.GetILGenerator();
						consBldGen.Emit(OpCodes.Ldarg_0);
						FieldBuilder fbRunTarget = runTypeBld.DefineField("0target", targetType, FieldAttributes.Public);
						consBldGen.Emit(OpCodes.Ldfld, fbRunTarget);
						FieldBuilder[] fbRun = new FieldBuilder[parameters.Length];
						for (int i = 0; i < parameters.Length; i++)
						{
							ParameterInfo pi = parameters[i];
							fbRun[i] = runTypeBld.DefineField(pi.Name, pi.ParameterType, FieldAttributes.Public);
							consBldGen.Emit(OpCodes.Ldarg_0);
							consBldGen.Emit(OpCodes.Ldfld, fbRun[i]);
						}
						consBldGen.Emit(OpCodes.Callvirt, mi);
						if (mi.ReturnType != typeof (void))
						{
							consBldGen.Emit(OpCodes.Pop);
						}
						consBldGen.Emit(OpCodes.Ret);

						Type runType = runTypeBld.CreateType();

						//Proxy method
						MethodBuilder proxyMethodBld = proxyTypeBld.DefineMethod(mi.Name, MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final |
						                                                         MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.VtableLayoutMask,
						                                                         CallingConventions.HasThis,
						                                                         mi.ReturnType, fieldTypes);
						consBldGen = proxyMethodBld.GetILGenerator();
						consBldGen.DeclareLocal(runType);

						consBldGen.Emit(OpCodes.Newobj, consBld);
						consBldGen.Emit(OpCodes.Stloc_0);

						consBldGen.Emit(OpCodes.Ldloc_0);
						consBldGen.Emit(OpCodes.Ldarg_0);
						consBldGen.Emit(OpCodes.Ldfld, fbProxyTarget);
						consBldGen.Emit(OpCodes.Stfld, fbRunTarget);
						// Same argument copy as above: argument i goes into field i - 1, with
						// Ldarg_1 to Ldarg_3 used for the first three.
						for (short i = 1; i <= fbRun.Length; i++)
						{
							consBldGen.Emit(OpCodes.Ldloc_0);
							if (i <= 3)
							{
								switch (i)
								{
									case 1:
										consBldGen.Emit(OpCodes.Ldarg_1);
										break;
									case 2:
										consBldGen.Emit(OpCodes.Ldarg_2);
										break;
									case 3:
										consBldGen.Emit(OpCodes.Ldarg_3);
										break;
								}
							}
							else
							{
								consBldGen.Emit(OpCodes.Ldarg, i);
							}
							consBldGen.Emit(OpCodes.Stfld, fbRun[i - 1]);
						}

						// Builds a WaitCallback over the helper's Run and queues it, then pops
						// QueueUserWorkItem's bool result. Pool threads run queued items
						// independently, so successive proxy calls may reach the target
						// concurrently and in any order.
						consBldGen.Emit(OpCodes.Ldloc_0);
						consBldGen.Emit(OpCodes.Ldftn, mbRun);
						consBldGen.Emit(OpCodes.Newobj, waitHandlerCons);
						consBldGen.Emit(OpCodes.Call, queueUserWorkItemMethod);
						consBldGen.Emit(OpCodes.Pop);
						if (mi.ReturnType != typeof (void))
						{
							// As in the dispatcher variant, a non-void method returns the default
							// value of its return type.
							consBldGen.Emit(OpCodes.Ldloc, consBldGen.DeclareLocal(mi.ReturnType));
						}
						consBldGen.Emit(OpCodes.Ret);
					}
				}
				#endregion Helper classes

				Type proxyType = proxyTypeBld.CreateType();

				// Passes only the target, matching the one-parameter constructor emitted above.
				object proxyObj = Activator.CreateInstance(proxyType, new object[] {target});

				return (T) proxyObj;
			}
		}
	}
}
