// Native stand-in for the host's post-processing engine: the result-definition extensions. Each
// setting lives in the native definition; lists are copied in and handed out as new lists.
#include "engine.h"

#define CREATE(NAME, KIND) \
  EXPORT Extension* NAME() { return new Extension{KIND}; }

// A number, enum or Boolean (a 4-byte int) setting, kept under the getter's name.
#define SETTING(TYPE, GET, SET) \
  EXPORT TYPE GET(Extension* definition) { return TYPE(definition->numbers[#GET]); } \
  EXPORT void SET(Extension* definition, TYPE value) { definition->numbers[#GET] = double(value); }

// A list of doubles, handed out through an out parameter.
#define LIST(GET, SET) \
  EXPORT void GET(Extension* definition, NativeList** value) { *value = makeList(definition->lists[#GET]); } \
  EXPORT void SET(Extension* definition, ListRef* value) { definition->lists[#GET] = readList<double>(value); }

// A point of three doubles, filled into the caller's buffer.
#define POINT(GET, SET) \
  EXPORT void GET(Extension* definition, double* value) \
  { \
    auto& point = definition->lists[#GET]; \
    point.resize(3); \
    std::copy(point.begin(), point.end(), value); \
  } \
  EXPORT void SET(Extension* definition, const double* value) { definition->lists[#GET].assign(value, value + 3); }

EXPORT void DeleteExtensionDefinition_Interop(Extension* definition) { delete definition; }

CREATE(CreateFatigueDefinition_Interop, FatigueKind)
SETTING(int, GetFatigueAnalysisType_Interop, SetFatigueAnalysisType_Interop)
SETTING(int, GetFatigueLoadingType_Interop, SetFatigueLoadingType_Interop)
SETTING(int, GetFatigueMeanStressTheory_Interop, SetFatigueMeanStressTheory_Interop)
SETTING(int, GetFatigueENMeanStressTheory_Interop, SetFatigueENMeanStressTheory_Interop)
SETTING(double, GetFatigueRatio_Interop, SetFatigueRatio_Interop)
SETTING(int, GetFatigueDefineBy_Interop, SetFatigueDefineBy_Interop)
SETTING(double, GetFatigueUltimateStrength_Interop, SetFatigueUltimateStrength_Interop)
SETTING(double, GetFatigueYieldStrength_Interop, SetFatigueYieldStrength_Interop)
SETTING(double, GetFatigueScaleFactor_Interop, SetFatigueScaleFactor_Interop)
SETTING(double, GetFatigueDesignLife_Interop, SetFatigueDesignLife_Interop)
SETTING(int, GetFatigueMultiAxisType_Interop, SetFatigueMultiAxisType_Interop)
SETTING(int, GetFatigueUnitType_Interop, SetFatigueUnitType_Interop)
SETTING(double, GetFatigueTimePerCycle_Interop, SetFatigueTimePerCycle_Interop)
SETTING(double, GetFatigueBlocksPerCycle_Interop, SetFatigueBlocksPerCycle_Interop)
SETTING(double, GetFatigueInfiniteLife_Interop, SetFatigueInfiniteLife_Interop)
SETTING(int, GetFatigueAccumulateDamage_Interop, SetFatigueAccumulateDamage_Interop)
SETTING(int, GetFatigueCycleCounting_Interop, SetFatigueCycleCounting_Interop)

CREATE(CreateCycleCountingExtension_Interop, CycleCountingKind)
EXPORT void CycleCountingExtension_SetEventTable_Interop(Extension* definition, const std::array<double, 2>* value, int length)
{
  definition->events.assign(value, value + length);
}

CREATE(CreateLinearizedResultExtension_Interop, LinearizedKind)
SETTING(int, GetLinearizeResult_Interop, SetLinearizeResult_Interop)

CREATE(CreateMomentReactionScopingExtension_Interop, MomentReactionKind)
POINT(GetSummationPoint_Interop, SetSummationPoint_Interop)

CREATE(CreateShearMomentDiagramExtension_Interop, ShearMomentKind)
POINT(GetStartCoord_Interop, SetStartCoord_Interop)
EXPORT NativeList* GetSortedEdgeRegionIds_Interop(Extension* definition) { return makeList(definition->ids); }
EXPORT void SetSortedEdgeRegionIds_Interop(Extension* definition, ListRef* value) { definition->ids = readList<uint64_t>(value); }

CREATE(CreatePsdInputExtension_Interop, PsdInputKind)
LIST(GetFrequencies_Interop, SetFrequencies_Interop)
LIST(GetValues_Interop, SetValues_Interop)
SETTING(int, GetLoadType_Interop, SetLoadType_Interop)

CREATE(CreateSectionDefinitionExtension_Interop, SectionKind)
EXPORT uint64_t GetRegionId_Interop(Extension* definition) { return definition->regionId; }
EXPORT void SetRegionId_Interop(Extension* definition, uint64_t regionId) { definition->regionId = regionId; }
EXPORT void SetPropertyValue_Interop(Extension* definition, const char* name, double value)
{
  definition->numbers[std::string("property ") + name] = value;
}
EXPORT double GetPropertyValue_Interop(Extension* definition, const char* name)
{
  return definition->numbers[std::string("property ") + name];
}
EXPORT void AddMeshSectionNode_Interop(Extension* definition, double x, double y) { definition->sectionNodes.push_back({x, y}); }
EXPORT void AddMeshSectionCell_Interop(Extension* definition, int a, int b, int c, int d, int e, int f, int g, int h, int i)
{
  definition->sectionCells.push_back({a, b, c, d, e, f, g, h, i});
}
// The section's mesh as the engine holds it: the number of nodes and cells, and the coordinates of
// the nodes of cell `cell` (for each of its nine indices, x then y; 0 for an index out of range).
EXPORT int GetMeshSection_Interop(Extension* definition, int cell, int* nodeCount, double* coordinates)
{
  *nodeCount = int(definition->sectionNodes.size());
  if (cell >= 0 && size_t(cell) < definition->sectionCells.size())
    for (int k = 0; k < 9; k++)
    {
      int index = definition->sectionCells[cell][k];
      bool known = index >= 0 && size_t(index) < definition->sectionNodes.size();
      coordinates[2 * k] = known ? definition->sectionNodes[index][0] : 0;
      coordinates[2 * k + 1] = known ? definition->sectionNodes[index][1] : 0;
    }
  return int(definition->sectionCells.size());
}

CREATE(CreateStrainLifeDataExtension_Interop, StrainLifeKind)
SETTING(int, StrainLife_GetBodyId_Interop, StrainLife_SetBodyId_Interop)
SETTING(double, GetStrengthCoefficient_Interop, SetStrengthCoefficient_Interop)
SETTING(double, GetStrengthExponent_Interop, SetStrengthExponent_Interop)
SETTING(double, GetDuctilityCoefficient_Interop, SetDuctilityCoefficient_Interop)
SETTING(double, GetDuctilityExponent_Interop, SetDuctilityExponent_Interop)
SETTING(double, GetCycStrengthCoefficient_Interop, SetCycStrengthCoefficient_Interop)
SETTING(double, GetCycHardeningExponent_Interop, SetCycHardeningExponent_Interop)
SETTING(double, GetYoungsModulus_Interop, SetYoungsModulus_Interop)
SETTING(double, GetPoissonsRatio_Interop, SetPoissonsRatio_Interop)

CREATE(CreateSNCurveDataExtension_Interop, SNCurveKind)
SETTING(int, GetBodyId_Interop, SetBodyId_Interop)
SETTING(double, GetYieldStrength_Interop, SetYieldStrength_Interop)
SETTING(double, GetUltimateStrength_Interop, SetUltimateStrength_Interop)
SETTING(int, GetSNCurveDataSource_Interop, SetSNCurveDataSource_Interop)
SETTING(int, GetInterpolationType_Interop, SetInterpolationType_Interop)
LIST(GetCycles_Interop, SetCycles_Interop)
LIST(GetAltStress_Interop, SetAltStress_Interop)

CREATE(CreateMaterialDataExtension_Interop, MaterialKind)
SETTING(int, GetMaterialBodyId_Interop, SetMaterialBodyId_Interop)
SETTING(double, GetMaterialDENSITY_Interop, SetMaterialDENSITY_Interop)
SETTING(double, GetMaterialEX_Interop, SetMaterialEX_Interop)
SETTING(double, GetMaterialEY_Interop, SetMaterialEY_Interop)
SETTING(double, GetMaterialEZ_Interop, SetMaterialEZ_Interop)
SETTING(double, GetMaterialGXY_Interop, SetMaterialGXY_Interop)
SETTING(double, GetMaterialGYZ_Interop, SetMaterialGYZ_Interop)
SETTING(double, GetMaterialGXZ_Interop, SetMaterialGXZ_Interop)
SETTING(double, GetMaterialNUXY_Interop, SetMaterialNUXY_Interop)
SETTING(double, GetMaterialNUYZ_Interop, SetMaterialNUYZ_Interop)
SETTING(double, GetMaterialNUXZ_Interop, SetMaterialNUXZ_Interop)
SETTING(double, GetMaterialKXX_Interop, SetMaterialKXX_Interop)
SETTING(double, GetMaterialKYY_Interop, SetMaterialKYY_Interop)
SETTING(double, GetMaterialKZZ_Interop, SetMaterialKZZ_Interop)
SETTING(double, GetMaterialMURX_Interop, SetMaterialMURX_Interop)
SETTING(double, GetMaterialMURY_Interop, SetMaterialMURY_Interop)
SETTING(double, GetMaterialMURZ_Interop, SetMaterialMURZ_Interop)
