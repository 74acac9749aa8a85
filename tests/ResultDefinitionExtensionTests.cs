/*
 * Sets every property of the result-definition extensions and reads each one back, expecting the
 * value unchanged. The extensions covered are fatigue settings, S-N and strain-life curves,
 * material data, moment and shear-moment scoping, PSD input, linearization and sections. Nothing
 * is evaluated, so no post or result file is needed. The section test also reads a mesh cell
 * through an entry point of the native controller library, passing the pointer from Component(),
 * rather than through properties.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions;
using Melmedex.Libraries.MathObjects;
using Melviren.Interop.ASMPost;
using Xunit;

namespace Melmedex.ASMPost.Controller.Interop.Tests
{
  public class ResultDefinitionExtensionTests
  {
    /// <summary>
    /// Declared only for this test, it fills coordinates with the cell's node positions and returns
    /// 1 for the cell checked. [Out] copies the filled array back to the caller.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GetMeshSection_Interop(IntPtr definition, int cell, out int nodeCount, [Out] double[] coordinates);

    [Fact]
    public void FatigueSettingsComeBackFromTheNativeDefinition()
    {
      // Each setting gets its own distinct value, among them a negative ratio, so a value lost or
      // swapped between fields shows up as a mismatch.
      var fatigue = new FatigueDefinition
      {
        AnalysisType = FatigueSettings.AnalysisType.StrainLife,
        LoadingType = FatigueSettings.LoadingType.Ratio,
        MeanStressTheory = FatigueSettings.MeanStressTheory.Gerber,
        ENMeanStressTheory = FatigueSettings.ENMeanStressTheory.SWT,
        Ratio = -0.5,
        DefineBy = FatigueSettings.DefineBy.Strain,
        UltimateStrength = 460e6,
        YieldStrength = 250e6,
        ScaleFactor = 1.5,
        DesignLife = 1e9,
        MultiAxisType = FatigueSettings.MultiAxisType.MaxPrincipal,
        UnitType = FatigueSettings.FatigueUnitType.Blocks,
        TimePerCycle = 0.25,
        BlocksPerCycle = 3,
        InfiniteLife = 1e10,
        AccumulateDamage = true,
        CycleCounting = FatigueSettings.CycleCounting.Range
      };
      Assert.Equal(FatigueSettings.AnalysisType.StrainLife, fatigue.AnalysisType);
      Assert.Equal(FatigueSettings.LoadingType.Ratio, fatigue.LoadingType);
      Assert.Equal(FatigueSettings.MeanStressTheory.Gerber, fatigue.MeanStressTheory);
      Assert.Equal(FatigueSettings.ENMeanStressTheory.SWT, fatigue.ENMeanStressTheory);
      Assert.Equal(-0.5, fatigue.Ratio);
      Assert.Equal(FatigueSettings.DefineBy.Strain, fatigue.DefineBy);
      Assert.Equal(460e6, fatigue.UltimateStrength);
      Assert.Equal(250e6, fatigue.YieldStrength);
      Assert.Equal(1.5, fatigue.ScaleFactor);
      Assert.Equal(1e9, fatigue.DesignLife);
      Assert.Equal(FatigueSettings.MultiAxisType.MaxPrincipal, fatigue.MultiAxisType);
      Assert.Equal(FatigueSettings.FatigueUnitType.Blocks, fatigue.UnitType);
      Assert.Equal(0.25, fatigue.TimePerCycle);
      Assert.Equal(3, fatigue.BlocksPerCycle);
      Assert.Equal(1e10, fatigue.InfiniteLife);
      Assert.True(fatigue.AccumulateDamage);
      Assert.Equal(FatigueSettings.CycleCounting.Range, fatigue.CycleCounting);
      // Setting the flag back to false checks the bool both ways, not only the value from the
      // initializer.
      fatigue.AccumulateDamage = false;
      Assert.False(fatigue.AccumulateDamage);

      new CycleCountingExtension().SetEventTable(new[]
      {
        new CycleCountingData { Cycles = 1000, ScaleFactor = 1 },
        new CycleCountingData { Cycles = 10, ScaleFactor = 2.5 }
      });
    }

    [Fact]
    public void CurveAndMaterialSettingsComeBackFromTheNativeDefinition()
    {
      // Assert.Equal compares the lists element by element, so their order must survive the round
      // trip.
      var snCurve = new SNCurveDataExtension
      {
        BodyId = 7,
        YieldStrength = 250,
        UltimateStrength = 460,
        SnCurveDataSource = FatigueSettings.SNCurveDataSource.UserDefined,
        InterpolationType = FatigueSettings.InterpolationType.LogLog,
        Cycles = new System.Collections.Generic.List<double> { 10, 1e3, 1e6 },
        AltStress = new System.Collections.Generic.List<double> { 400, 300, 100 }
      };
      Assert.Equal(7, snCurve.BodyId);
      Assert.Equal(250, snCurve.YieldStrength);
      Assert.Equal(460, snCurve.UltimateStrength);
      Assert.Equal(FatigueSettings.SNCurveDataSource.UserDefined, snCurve.SnCurveDataSource);
      Assert.Equal(FatigueSettings.InterpolationType.LogLog, snCurve.InterpolationType);
      Assert.Equal(new[] { 10, 1e3, 1e6 }, snCurve.Cycles);
      Assert.Equal(new double[] { 400, 300, 100 }, snCurve.AltStress);

      var strainLife = new StrainLifeDataExtension
      {
        BodyId = 3,
        StrengthCoefficient = 920,
        StrengthExponent = -0.106,
        DuctilityCoefficient = 0.213,
        DuctilityExponent = -0.47,
        CyclicStrengthCoefficient = 1000,
        CyclicStrainHardeningExponent = 0.2,
        YoungsModulus = 2e11,
        PoissonsRatio = 0.3
      };
      // new[] infers double[] for both arrays, so the integer BodyId is compared as a double
      // alongside the other settings.
      Assert.Equal(new[] { 3, 920, -0.106, 0.213, -0.47, 1000, 0.2, 2e11, 0.3 }, new[]
      {
        strainLife.BodyId, strainLife.StrengthCoefficient, strainLife.StrengthExponent, strainLife.DuctilityCoefficient,
        strainLife.DuctilityExponent, strainLife.CyclicStrengthCoefficient, strainLife.CyclicStrainHardeningExponent,
        strainLife.YoungsModulus, strainLife.PoissonsRatio
      });

      var material = new MaterialDataExtension
      {
        BodyId = 2, DENSITY = 7850, EX = 1, EY = 2, EZ = 3, GXY = 4, GYZ = 5, GXZ = 6, NUXY = 0.1, NUYZ = 0.2, NUXZ = 0.3,
        KXX = 10, KYY = 11, KZZ = 12, MURX = 20, MURY = 21, MURZ = 22
      };
      // As with strain-life, every material constant gets its own value, so a swap between any two
      // fields changes the compared array.
      Assert.Equal(new[] { 2, 7850, 1, 2, 3, 4, 5, 6, 0.1, 0.2, 0.3, 10, 11, 12, 20, 21, 22 }, new[]
      {
        material.BodyId, material.DENSITY, material.EX, material.EY, material.EZ, material.GXY, material.GYZ, material.GXZ,
        material.NUXY, material.NUYZ, material.NUXZ, material.KXX, material.KYY, material.KZZ, material.MURX,
        material.MURY, material.MURZ
      });
    }

    [Fact]
    public void ScopingAndInputSettingsComeBackFromTheNativeDefinition()
    {
      // Negative and fractional coordinates check that each of the three components keeps its sign
      // and its position.
      var moment = new MomentReactionScopingExtension { SummationPoint = new Point3D(new[] { 1.0, -2, 3.5 }) };
      Assert.Equal(new[] { 1.0, -2, 3.5 }, moment.SummationPoint.ToArray());

      var shearMoment = new ShearMomentDiagramExtension
      {
        StartCoord = new Point3D(new[] { 0.5, 0.25, -4 }),
        SortedEdgeRegionIds = new ulong[] { 12, 5, 1UL << 40 }
      };
      Assert.Equal(new[] { 0.5, 0.25, -4 }, shearMoment.StartCoord.ToArray());
      // 1UL << 40 checks that region ids above 32 bits keep all their bits, and the list keeps the
      // order given.
      Assert.Equal(new ulong[] { 12, 5, 1UL << 40 }, shearMoment.SortedEdgeRegionIds);

      var psd = new PsdInputExtension { Frequencies = new[] { 10.0, 100 }, Values = new[] { 0.01, 0.02 }, LoadType = PsdType.Velocity };
      Assert.Equal(new[] { 10.0, 100 }, psd.Frequencies);
      Assert.Equal(new[] { 0.01, 0.02 }, psd.Values);
      Assert.Equal(PsdType.Velocity, psd.LoadType);

      var linearized = new LinearizedResultExtension { LinearizeResult = true };
      Assert.True(linearized.LinearizeResult);

      // The id sits next to ulong.MaxValue, so any narrowing or signed conversion on the way would
      // change it.
      var section = new SectionDefinitionExtension { RegionId = ulong.MaxValue - 1 };
      section.SetPropertyValue("Area", 0.02);
      section.SetPropertyValue("Iyy", 3e-5);
      // Nodes are indexed from 0 in the order added: 0 at (0, 0), 1 at (0.1, 0) and 2 at (0, 0.2).
      section.AddMeshSectionNode(0, 0);
      section.AddMeshSectionNode(0.1, 0);
      section.AddMeshSectionNode(0, 0.2);
      // The cell lists node indices 2, 0 and 1 first, and the coordinates read back below come in
      // that order.
      section.AddMeshSectionCell(2, 0, 1, 0, 0, 0, 0, 0, 0);
      Assert.Equal(ulong.MaxValue - 1, section.RegionId);
      Assert.Equal(0.02, section.GetPropertyValue("Area"));
      Assert.Equal(3e-5, section.GetPropertyValue("Iyy"));
      var cellCoordinates = new double[18];
      // Cell 0 returns 1 with three nodes. The first six values are the x, y pairs of nodes 2, 0
      // and 1: (0, 0.2), (0, 0) and (0.1, 0). The 18-slot buffer leaves room beyond these six.
      Assert.Equal(1, GetMeshSection_Interop(section.Component(), 0, out int nodeCount, cellCoordinates));
      Assert.Equal(3, nodeCount);
      Assert.Equal(new[] { 0, 0.2, 0, 0, 0.1, 0 }, new ArraySegment<double>(cellCoordinates, 0, 6));
    }
  }
}
