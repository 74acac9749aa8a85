/*
 * Exposes the settings of a native fatigue definition as .NET properties, and each property reads
 * or writes the native object directly through a paired get/set export, with no managed copy. The
 * constructor asks the native library to create the object, and the base class checks and keeps
 * the pointer. Every property then passes that pointer as the first argument. Enum, double and
 * bool values cross the boundary unchanged, and this class enforces no range or cross-setting rule
 * on them, so keeping them consistent is the caller's job.
 */
using System;
using System.Runtime.InteropServices;
using Melviren.Interop.ASMPost;

namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
    public class FatigueDefinition : ASMResultDefinitionExtension
    {
        /// <summary>
        /// Returns the pointer that the constructor hands to the base class, which throws
        /// ArgumentNullException if it is zero.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateFatigueDefinition_Interop();

        /// <summary>
        /// Enum parameters and results marshal as their underlying integer type, so the managed
        /// enum numbering must match the numbering the native library uses.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.AnalysisType GetFatigueAnalysisType_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueAnalysisType_Interop(IntPtr internalDefinition, FatigueSettings.AnalysisType analysisType);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.LoadingType GetFatigueLoadingType_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueLoadingType_Interop(IntPtr internalDefinition, FatigueSettings.LoadingType loadingType);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.MeanStressTheory GetFatigueMeanStressTheory_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueMeanStressTheory_Interop(IntPtr internalDefinition, FatigueSettings.MeanStressTheory meanStressTheory);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.ENMeanStressTheory GetFatigueENMeanStressTheory_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueENMeanStressTheory_Interop(IntPtr internalDefinition, FatigueSettings.ENMeanStressTheory enMeanStressTheory);

        /// <summary>
        /// Doubles pass by value with no conversion, so NaN, infinity or negative numbers reach the
        /// native object exactly as given.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueRatio_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueRatio_Interop(IntPtr internalDefinition, double ratio);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.DefineBy GetFatigueDefineBy_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueDefineBy_Interop(IntPtr internalDefinition, FatigueSettings.DefineBy defineBy);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueUltimateStrength_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueUltimateStrength_Interop(IntPtr internalDefinition, double ultimateStrength);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueYieldStrength_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueYieldStrength_Interop(IntPtr internalDefinition, double yieldStrength);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueScaleFactor_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueScaleFactor_Interop(IntPtr internalDefinition, double scaleFactor);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueDesignLife_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueDesignLife_Interop(IntPtr internalDefinition, double designLife);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.MultiAxisType GetFatigueMultiAxisType_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueMultiAxisType_Interop(IntPtr internalDefinition, FatigueSettings.MultiAxisType multiAxisType);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.FatigueUnitType GetFatigueUnitType_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueUnitType_Interop(IntPtr internalDefinition, FatigueSettings.FatigueUnitType unitType);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueTimePerCycle_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueTimePerCycle_Interop(IntPtr internalDefinition, double timePerCycle);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueBlocksPerCycle_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueBlocksPerCycle_Interop(IntPtr internalDefinition, double blocksPerCycle);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetFatigueInfiniteLife_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueInfiniteLife_Interop(IntPtr internalDefinition, double infiniteLife);

        /// <summary>
        /// With no MarshalAs attribute, a bool marshals as a four-byte Win32 BOOL, so a native
        /// return of any nonzero value reads as true.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetFatigueAccumulateDamage_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueAccumulateDamage_Interop(IntPtr internalDefinition, bool accumulateDamage);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern FatigueSettings.CycleCounting GetFatigueCycleCounting_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetFatigueCycleCounting_Interop(IntPtr internalDefinition, FatigueSettings.CycleCounting cycleCounting);

        /// <summary>
        /// Creation runs first, as the argument to the base constructor, so a zero result surfaces
        /// as ArgumentNullException and no property is ever reached.
        /// </summary>
        public FatigueDefinition() : base(CreateFatigueDefinition_Interop())
        {
        }

        /// <summary>
        /// No value is cached, so each read calls the native getter. Code holding the same pointer
        /// through Component therefore sees a change at once, and so does this wrapper.
        /// </summary>
        public FatigueSettings.AnalysisType AnalysisType
        {
            get => GetFatigueAnalysisType_Interop(InternalDefinition);
            set => SetFatigueAnalysisType_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// The setter accepts any value of the enum type, including integers cast to it that match
        /// no named member, since C# does not restrict enum values.
        /// </summary>
        public FatigueSettings.LoadingType LoadingType
        {
            get => GetFatigueLoadingType_Interop(InternalDefinition);
            set => SetFatigueLoadingType_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Kept apart from ENMeanStressTheory: each has its own native getter and setter, and
        /// setting one here does not touch the other.
        /// </summary>
        public FatigueSettings.MeanStressTheory MeanStressTheory
        {
            get => GetFatigueMeanStressTheory_Interop(InternalDefinition);
            set => SetFatigueMeanStressTheory_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Follows the same pattern as MeanStressTheory. This class does not choose which of the
        /// two settings takes effect.
        /// </summary>
        public FatigueSettings.ENMeanStressTheory ENMeanStressTheory
        {
            get => GetFatigueENMeanStressTheory_Interop(InternalDefinition);
            set => SetFatigueENMeanStressTheory_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Stored as given: managed code does no range check, so for example -1.0 or 0.0 goes
        /// straight to the native setter.
        /// </summary>
        public double Ratio
        {
            get => GetFatigueRatio_Interop(InternalDefinition);
            set => SetFatigueRatio_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Reading right after a set returns whatever the native getter reports. This class does
        /// not compare that result with the value it sent.
        /// </summary>
        public FatigueSettings.DefineBy DefineBy
        {
            get => GetFatigueDefineBy_Interop(InternalDefinition);
            set => SetFatigueDefineBy_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// UltimateStrength and YieldStrength are set independently, and nothing here keeps one
        /// above the other. For example, setting 200.0 and then YieldStrength 300.0 passes both
        /// through.
        /// </summary>
        public double UltimateStrength
        {
            get => GetFatigueUltimateStrength_Interop(InternalDefinition);
            set => SetFatigueUltimateStrength_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Each set is an immediate native call, so the order of setting the two strengths matters
        /// only if the native side checks them against each other.
        /// </summary>
        public double YieldStrength
        {
            get => GetFatigueYieldStrength_Interop(InternalDefinition);
            set => SetFatigueYieldStrength_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Passed unchanged, so a scale factor of 0.0 or a negative value is not rejected in
        /// managed code.
        /// </summary>
        public double ScaleFactor
        {
            get => GetFatigueScaleFactor_Interop(InternalDefinition);
            set => SetFatigueScaleFactor_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// A plain double with no unit conversion in managed code.
        /// </summary>
        public double DesignLife
        {
            get => GetFatigueDesignLife_Interop(InternalDefinition);
            set => SetFatigueDesignLife_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// An enum setting with no managed default: the first read returns whatever the newly
        /// created native object holds.
        /// </summary>
        public FatigueSettings.MultiAxisType MultiAxisType
        {
            get => GetFatigueMultiAxisType_Interop(InternalDefinition);
            set => SetFatigueMultiAxisType_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Changing the unit type does not rescale any stored double, such as DesignLife or
        /// TimePerCycle, in managed code.
        /// </summary>
        public FatigueSettings.FatigueUnitType UnitType
        {
            get => GetFatigueUnitType_Interop(InternalDefinition);
            set => SetFatigueUnitType_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// A double, so fractional values such as 0.5 pass through without rounding.
        /// </summary>
        public double TimePerCycle
        {
            get => GetFatigueTimePerCycle_Interop(InternalDefinition);
            set => SetFatigueTimePerCycle_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Typed as a double rather than an integer, so a value like 1.5 reaches the native setter
        /// as is.
        /// </summary>
        public double BlocksPerCycle
        {
            get => GetFatigueBlocksPerCycle_Interop(InternalDefinition);
            set => SetFatigueBlocksPerCycle_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// A double like DesignLife, and the two values are not compared with each other here.
        /// </summary>
        public double InfiniteLife
        {
            get => GetFatigueInfiniteLife_Interop(InternalDefinition);
            set => SetFatigueInfiniteLife_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// Marshals as a four-byte BOOL in both directions, like the getter's result.
        /// </summary>
        public bool AccumulateDamage
        {
            get => GetFatigueAccumulateDamage_Interop(InternalDefinition);
            set => SetFatigueAccumulateDamage_Interop(InternalDefinition, value);
        }

        /// <summary>
        /// This enum setting is separate from the CycleCountingExtension class, and setting it does
        /// not create or configure such an extension.
        /// </summary>
        public FatigueSettings.CycleCounting CycleCounting
        {
            get => GetFatigueCycleCounting_Interop(InternalDefinition);
            set => SetFatigueCycleCounting_Interop(InternalDefinition, value);
        }
    }
}
