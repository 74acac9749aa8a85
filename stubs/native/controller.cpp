// Native stand-in for the host's post-processing engine: the post session and the results that
// ASMPostControllerInProcessWrapper reads, all computed from the stand-in's result file and the
// region catalog. The engine holds one post session per process.
#include "engine.h"
#include <algorithm>
#include <cmath>
#include <limits>

namespace
{
struct ScopingRefData
{
  uint32_t refId;
};

struct LocationInfo
{
  uint32_t nodeId;
  double x, y, z;
};

struct ResultDefinitionData
{
  const char* name;
  const char* type;
  int32_t set;
  uint32_t refId;
  Extension* extension;
};

struct DSSetInformation
{
  int32_t set, step, substep;
  double time;
};

struct LinearizedParams
{
  int32_t linearizeResult;
  int32_t numberOfValues;
};

struct Result
{
  std::string type;
  int set = 0;
  std::vector<uint32_t> nodes;
  std::vector<double> values;
  int linearize = 0;
  std::vector<double> history[5];  // time, min, max, smallest and largest absolute value

  bool at(uint32_t node, double& value) const
  {
    auto found = std::find(nodes.begin(), nodes.end(), node);
    if (found == nodes.end()) return false;
    value = values[found - nodes.begin()];
    return true;
  }
};

struct Post
{
  bool open = false;
  bool duringSolve = false;
  std::string path;
  ResultFile file;
  std::map<std::string, Result> results;
  std::vector<std::pair<std::string, std::string>> errors;
} post;

// Reads the file of a file query; false with the error text set.
bool readFile(const char16_t* path, ResultFile& file, BSTR* error)
{
  std::string message;
  if (readResultFile(fromBstr(path), file, message)) return true;
  fail(error, message);
  return false;
}

const Result* findResult(const std::string& name, BSTR* error)
{
  auto found = post.results.find(name);
  if (found != post.results.end()) return &found->second;
  fail(error, "Result '" + name + "' has not been evaluated");
  return nullptr;
}

LocationInfo location(const Catalog* catalog, uint32_t id)
{
  const Node* node = catalog ? catalog->node(id) : nullptr;
  if (!node) node = post.file.node(id);
  return node ? LocationInfo{id, node->x, node->y, node->z} : LocationInfo{id, 0, 0, 0};
}

// Nodes of the scoping regions in order; false with the error text set when one is missing.
bool scopingPath(int count, const ScopingRefData* scopings, const Catalog* catalog, std::vector<uint32_t>& nodes, BSTR* error)
{
  std::vector<uint32_t> refIds;
  for (int i = 0; i < count; i++) refIds.push_back(scopings[i].refId);
  std::string message = "No region catalog";
  if (catalog && catalog->path(refIds, nodes, message)) return true;
  fail(error, message);
  return false;
}

// Cumulative distance along the nodes, from `start` to the first one.
std::vector<double> distances(const Catalog* catalog, const std::vector<uint32_t>& nodes, double start = 0)
{
  std::vector<double> along;
  for (size_t i = 0; i < nodes.size(); i++)
  {
    LocationInfo a = location(catalog, nodes[i]), b = location(catalog, nodes[i ? i - 1 : 0]);
    along.push_back((i ? along.back() : start) + distance({0, 0, a.x, a.y, a.z}, {0, 0, b.x, b.y, b.z}));
  }
  return along;
}

double integrate(const std::vector<double>& x, const std::vector<double>& y)
{
  double sum = 0;
  for (size_t i = 1; i < x.size(); i++) sum += (x[i] - x[i - 1]) * (y[i] + y[i - 1]) / 2;
  return sum;
}

// Integral of the product of two piecewise-linear functions of x (exact).
double integrateProduct(const std::vector<double>& x, const std::vector<double>& f, const std::vector<double>& g)
{
  double sum = 0;
  for (size_t i = 1; i < x.size(); i++)
    sum += (x[i] - x[i - 1]) / 6 * (2 * f[i - 1] * g[i - 1] + f[i - 1] * g[i] + f[i] * g[i - 1] + 2 * f[i] * g[i]);
  return sum;
}

void forget()
{
  post = Post();
}
}

EXPORT int CanOpenResultFile_Interop(const char16_t* path, BSTR* error)
{
  *error = nullptr;
  ResultFile file;
  std::string message;
  return readResultFile(fromBstr(path), file, message);
}

EXPORT int GetResultFileInfo_Interop(const char16_t* path, int type, int32_t* info, BSTR* error)
{
  *error = nullptr;
  *info = 0;
  ResultFile file;
  if (!readFile(path, file, error)) return 0;
  *info = int32_t(type == 0 ? file.sets.size() : file.nodes.size());
  return 1;
}

EXPORT int GetNumberOfResultSets_Interop(const char16_t* path, BSTR* error)
{
  *error = nullptr;
  ResultFile file;
  return readFile(path, file, error) ? int(file.sets.size()) : 0;
}

EXPORT int GetResultStepInfo_Interop(const char16_t* path, NativeList** steps, NativeList** substeps, NativeList** sets,
                                     NativeList** times, BSTR* error)
{
  *error = nullptr;
  *steps = *substeps = *sets = *times = nullptr;
  ResultFile file;
  if (!readFile(path, file, error)) return 0;
  std::vector<int32_t> stepList, substepList, setList;
  std::vector<double> timeList;
  for (const auto& set : file.sets)
  {
    stepList.push_back(set.step);
    substepList.push_back(set.substep);
    setList.push_back(set.set);
    timeList.push_back(set.time);
  }
  *steps = makeList(stepList);
  *substeps = makeList(substepList);
  *sets = makeList(setList);
  *times = makeList(timeList);
  return 1;
}

EXPORT int GetResultTypesOnSet_Interop(const char16_t* path, int32_t set, NativeList** types, BSTR* error)
{
  *error = nullptr;
  *types = nullptr;
  ResultFile file;
  if (!readFile(path, file, error)) return 0;
  std::vector<std::string> names;
  for (const auto& record : file.results)
    if (record.set == set) names.push_back(record.type);
  *types = makeTextList(names);
  return 1;
}

EXPORT int InitializePost_Interop(const char16_t* path, Catalog* catalog, int32_t, BSTR* error)
{
  *error = nullptr;
  forget();
  if (!readFile(path, post.file, error)) return 0;
  post.open = true;
  post.path = fromBstr(path);
  for (const auto& node : post.file.nodes) catalog->addNode(node);
  catalog->faces = post.file.faces;
  return 1;
}

EXPORT BSTR GetCurrentResultFile_Interop(BSTR* error)
{
  *error = nullptr;
  return makeBstr(post.path);
}

EXPORT int CloseResultFile_Interop(BSTR* error)
{
  *error = nullptr;
  forget();
  return 1;
}

EXPORT int ClearAndResetPost_Interop(BSTR* error)
{
  *error = nullptr;
  forget();
  return 1;
}

EXPORT int EvaluateResults_Interop(const char16_t*, int count, const ResultDefinitionData* definitions, int loadMinMaxHistory,
                                   Catalog* catalog, BSTR* error)
{
  *error = nullptr;
  if (!post.open)
  {
    fail(error, "No post is initialized");
    return 0;
  }
  std::string message;
  if (post.duringSolve && !readResultFile(post.path, post.file, message))
  {
    fail(error, message);
    return 0;
  }
  post.errors.clear();
  for (int i = 0; i < count; i++)
  {
    const ResultDefinitionData& definition = definitions[i];
    std::vector<uint32_t> scoping;
    if (definition.refId == 0)
      for (const auto& node : catalog->nodes) scoping.push_back(node.id);
    else
    {
      if (!catalog->path({definition.refId}, scoping, message))
      {
        fail(error, message);
        return 0;
      }
    }
    const ResultRecord* record = post.file.find(definition.set, definition.type);
    if (!record)
    {
      post.errors.push_back({definition.name, "Result type '" + std::string(definition.type) + "' is not on set " +
                                                  std::to_string(definition.set) + " of the result file"});
      continue;
    }
    Result result;
    result.type = definition.type;
    result.set = definition.set;
    double value;
    for (uint32_t node : scoping)
      if (post.file.value(*record, node, value))
      {
        result.nodes.push_back(node);
        result.values.push_back(value);
      }
    if (definition.extension && definition.extension->kind == LinearizedKind)
      result.linearize = GetLinearizeResult_Interop(definition.extension);
    for (const auto& set : loadMinMaxHistory ? post.file.sets : std::vector<SetRecord>())
    {
      const ResultRecord* onSet = post.file.find(set.set, result.type);
      if (!onSet || result.nodes.empty()) continue;
      double low = std::numeric_limits<double>::max(), high = -low, lowAbs = low, highAbs = 0;
      for (uint32_t node : result.nodes)
      {
        post.file.value(*onSet, node, value);
        low = std::min(low, value);
        high = std::max(high, value);
        lowAbs = std::min(lowAbs, std::fabs(value));
        highAbs = std::max(highAbs, std::fabs(value));
      }
      double row[] = {set.time, low, high, lowAbs, highAbs};
      for (int k = 0; k < 5; k++) result.history[k].push_back(row[k]);
    }
    post.results[definition.name] = result;
  }
  return 1;
}

EXPORT int IsResultDefined_Interop(const char16_t* name, int* isDefined, BSTR* error)
{
  *error = nullptr;
  *isDefined = post.results.count(fromBstr(name)) ? 1 : 0;
  return 1;
}

EXPORT int DeleteResult_Interop(const char16_t* name, Catalog*, BSTR* error)
{
  *error = nullptr;
  if (!findResult(fromBstr(name), error)) return 0;
  post.results.erase(fromBstr(name));
  return 1;
}

EXPORT int GetResultMinMax_Interop(const char16_t* name, double* low, double* high, BSTR* error)
{
  *error = nullptr;
  *low = *high = 0;
  const Result* result = findResult(fromBstr(name), error);
  if (!result) return 0;
  if (!result->values.empty())
  {
    *low = *std::min_element(result->values.begin(), result->values.end());
    *high = *std::max_element(result->values.begin(), result->values.end());
  }
  return 1;
}

EXPORT int GetResultHistory_Interop(const char16_t* name, NativeList** time, NativeList** low, NativeList** high,
                                    NativeList** lowAbs, NativeList** highAbs, BSTR* error)
{
  *error = nullptr;
  NativeList** lists[] = {time, low, high, lowAbs, highAbs};
  for (auto list : lists) *list = nullptr;
  const Result* result = findResult(fromBstr(name), error);
  if (!result) return 0;
  for (int k = 0; k < 5; k++) *lists[k] = makeList(result->history[k]);
  return 1;
}

EXPORT int GetResultFunctionData_Interop(const char16_t* name, NativeList** data, BSTR* error)
{
  *error = nullptr;
  *data = nullptr;
  const Result* result = findResult(fromBstr(name), error);
  if (!result) return 0;
  *data = makeList(result->values);
  return 1;
}

EXPORT int GetResultFunctionHistory_Interop(const char16_t* name, NativeList** history, BSTR* error)
{
  *error = nullptr;
  *history = nullptr;
  const Result* result = findResult(fromBstr(name), error);
  if (!result) return 0;
  std::vector<double> values;
  double value;
  for (const auto& set : result->nodes.size() == 1 ? post.file.sets : std::vector<SetRecord>())
  {
    const ResultRecord* onSet = post.file.find(set.set, result->type);
    if (onSet && post.file.value(*onSet, result->nodes[0], value)) values.push_back(value);
  }
  *history = makeList(values);
  return 1;
}

EXPORT int GetResultInfo_Interop(const char16_t* name, int type, int32_t* info, BSTR* error)
{
  *error = nullptr;
  *info = 0;
  const Result* result = findResult(fromBstr(name), error);
  if (!result) return 0;
  *info = type == 0 ? result->set : int32_t(result->values.size());
  return 1;
}

EXPORT int GetResultSetInfo_Interop(const char16_t* name, DSSetInformation* info, BSTR* error)
{
  *error = nullptr;
  *info = DSSetInformation{0, 0, 0, 0};
  const Result* result = findResult(fromBstr(name), error);
  if (!result) return 0;
  for (const auto& set : post.file.sets)
    if (set.set == result->set) *info = DSSetInformation{set.set, set.step, set.substep, set.time};
  return 1;
}

EXPORT int GetEvaluationErrors_Interop(NativeList** errors, BSTR* error)
{
  *error = nullptr;
  *errors = makeTextPairList(post.errors);
  return 1;
}

EXPORT int GetMinMaxLocations_Interop(const char* name, int count, const ScopingRefData* scopings, Catalog* catalog,
                                      LocationInfo* low, LocationInfo* high, BSTR* error)
{
  *error = nullptr;
  *low = *high = LocationInfo{0, 0, 0, 0};
  const Result* result = findResult(name, error);
  std::vector<uint32_t> nodes;
  if (!result || !scopingPath(count, scopings, catalog, nodes, error)) return 0;
  if (count == 0) nodes = result->nodes;
  bool found = false;
  double lowValue = 0, highValue = 0, value;
  for (uint32_t node : nodes)
    if (result->at(node, value))
    {
      if (!found || value < lowValue) *low = location(catalog, node), lowValue = value;
      if (!found || value > highValue) *high = location(catalog, node), highValue = value;
      found = true;
    }
  return found;
}

EXPORT int GetLocationDeformation_Interop(const char* name, LocationInfo at, Catalog*, double* deformation, BSTR* error)
{
  *error = nullptr;
  const Result* result = findResult(name, error);
  if (!result) return 0;
  const char* components[] = {"UX", "UY", "UZ"};
  for (int k = 0; k < 3; k++)
  {
    const ResultRecord* record = post.file.find(result->set, components[k]);
    if (!record || !post.file.value(*record, at.nodeId, deformation[k])) return 0;
  }
  return 1;
}

EXPORT int DeleteRegion_Interop(uint32_t refId, Catalog* catalog, BSTR* error)
{
  *error = nullptr;
  if (catalog->regions.erase(refId)) return 1;
  fail(error, "Region " + std::to_string(refId) + " is not in the region catalog");
  return 0;
}

EXPORT int ExtractChartDataFromRegionCatalog_Interop(const char16_t* name, int count, const ScopingRefData* scopings,
                                                     Catalog* catalog, NativeList** data, BSTR* error)
{
  *error = nullptr;
  *data = nullptr;
  const Result* result = findResult(fromBstr(name), error);
  std::vector<uint32_t> nodes;
  if (!result || !scopingPath(count, scopings, catalog, nodes, error)) return 0;
  std::vector<double> values(nodes.size());
  std::vector<char> missing(nodes.size());
  for (size_t i = 0; i < nodes.size(); i++) missing[i] = !result->at(nodes[i], values[i]);
  *data = makeOptionalList(values, missing);
  return 1;
}

EXPORT int ExtractChartDistanceFromRegionCatalog_Interop(int count, const ScopingRefData* scopings, Catalog* catalog,
                                                         NativeList** data, BSTR* error)
{
  *error = nullptr;
  *data = nullptr;
  std::vector<uint32_t> nodes;
  if (!scopingPath(count, scopings, catalog, nodes, error)) return 0;
  *data = makeList(distances(catalog, nodes));
  return 1;
}

EXPORT int ExtractChartPointsFromRegionCatalog_Interop(int count, const ScopingRefData* scopings, Catalog* catalog,
                                                       NativeList** x, NativeList** y, NativeList** z, BSTR* error)
{
  *error = nullptr;
  *x = *y = *z = nullptr;
  std::vector<uint32_t> nodes;
  if (!scopingPath(count, scopings, catalog, nodes, error)) return 0;
  std::vector<double> xs, ys, zs;
  for (uint32_t id : nodes)
  {
    LocationInfo at = location(catalog, id);
    xs.push_back(at.x);
    ys.push_back(at.y);
    zs.push_back(at.z);
  }
  *x = makeList(xs);
  *y = makeList(ys);
  *z = makeList(zs);
  return 1;
}

EXPORT int GetLineEndNodes_Interop(uint32_t refId, Catalog* catalog, LocationInfo* start, LocationInfo* end, BSTR* error)
{
  *error = nullptr;
  *start = *end = LocationInfo{0, 0, 0, 0};
  auto region = catalog->regions.find(refId);
  if (region == catalog->regions.end() || region->second.empty())
  {
    fail(error, "Region " + std::to_string(refId) + " is not a line in the region catalog");
    return 0;
  }
  *start = location(catalog, region->second.front());
  *end = location(catalog, region->second.back());
  return 1;
}

EXPORT LinearizedParams GetLinearizedParameters_Interop(const char* name, BSTR* error)
{
  *error = nullptr;
  const Result* result = findResult(name, error);
  if (!result) return LinearizedParams{0, 0};
  return LinearizedParams{result->linearize, int32_t(result->values.size())};
}

EXPORT int GetLinearizedResults_Interop(const char* name, int lineReferenceId, Catalog* catalog, double* startOffset,
                                        double* endOffset, NativeList** distance, NativeList** membrane, NativeList** bending,
                                        NativeList** membranePlusBending, NativeList** peak, NativeList** total, BSTR* error)
{
  *error = nullptr;
  *startOffset = *endOffset = 0;
  NativeList** lists[] = {distance, membrane, bending, membranePlusBending, peak, total};
  for (auto list : lists) *list = nullptr;
  const Result* result = findResult(name, error);
  std::vector<uint32_t> nodes;
  ScopingRefData line{uint32_t(lineReferenceId)};
  if (!result || !scopingPath(1, &line, catalog, nodes, error)) return -1;
  std::vector<double> columns[6];
  // Hands out the columns, or empty lists with a non-zero status.
  auto handOut = [&](int status) {
    for (int k = 0; k < 6; k++) *lists[k] = makeList(status ? std::vector<double>() : columns[k]);
    return status;
  };
  if (nodes.size() < 2) return handOut(1);
  std::vector<double>& x = columns[0] = distances(catalog, nodes);
  std::vector<double>& sigma = columns[5] = std::vector<double>(nodes.size());
  for (size_t i = 0; i < nodes.size(); i++)
    if (!result->at(nodes[i], sigma[i])) return handOut(2);
  double t = x.back();
  std::vector<double> ones(x.size(), 1), lever(x.size());
  for (size_t i = 0; i < x.size(); i++) lever[i] = t / 2 - x[i];
  double m = integrate(x, sigma) / t;
  double b = 6 / (t * t) * integrateProduct(x, sigma, lever);
  for (size_t i = 0; i < x.size(); i++)
  {
    columns[1].push_back(m);
    columns[2].push_back(b * (1 - 2 * x[i] / t));
    columns[3].push_back(m + columns[2][i]);
    columns[4].push_back(sigma[i] - columns[3][i]);
  }
  *startOffset = sigma.front();
  *endOffset = sigma.back();
  return handOut(0);
}

EXPORT int GetResponsePsdResults_Interop(ResultDefinitionData definition, int psdResultType, int relativeResults,
                                         NativeList** frequencies, NativeList** responsePsd, double* rms, double* expectedFrequency,
                                         BSTR* error)
{
  *error = nullptr;
  *rms = *expectedFrequency = 0;
  *frequencies = *responsePsd = nullptr;
  const Result* result = findResult(definition.name, error);
  if (!result) return -1;
  Extension* input = definition.extension;
  std::vector<double> f, response;
  auto handOut = [&](int status) {
    *frequencies = makeList(status ? std::vector<double>() : f);
    *responsePsd = makeList(status ? std::vector<double>() : response);
    return status;
  };
  if (!input || input->kind != PsdInputKind) return handOut(1);
  f = input->lists["GetFrequencies_Interop"];
  const std::vector<double>& values = input->lists["GetValues_Interop"];
  if (f.size() < 2 || values.size() != f.size() || result->values.empty()) return handOut(2);
  double h = result->values[0];
  int power = 2 * (psdResultType - GetLoadType_Interop(input));
  std::vector<double> f2response;
  for (size_t i = 0; i < f.size(); i++)
  {
    double converted = values[i] * std::pow(2 * M_PI * f[i], power);
    response.push_back(h * h * converted + (relativeResults ? 0 : converted));
    f2response.push_back(f[i] * f[i] * response[i]);
  }
  double area = integrate(f, response);
  *rms = std::sqrt(area);
  *expectedFrequency = area > 0 ? std::sqrt(integrate(f, f2response) / area) : 0;
  return handOut(0);
}

EXPORT int GetShearMomentDiagramResult_Interop(ResultDefinitionData definition, Catalog* catalog, NativeList** distanceList,
                                               NativeList** valueList, BSTR* error)
{
  *error = nullptr;
  *distanceList = *valueList = nullptr;
  const Result* result = findResult(definition.name, error);
  if (!result) return -1;
  Extension* diagram = definition.extension;
  std::vector<double> along, values;
  auto handOut = [&](int status) {
    *distanceList = makeList(status ? std::vector<double>() : along);
    *valueList = makeList(status ? std::vector<double>() : values);
    return status;
  };
  if (!diagram || diagram->kind != ShearMomentKind) return handOut(1);
  std::vector<uint32_t> refIds(diagram->ids.begin(), diagram->ids.end()), nodes;
  std::string missing;
  if (!catalog->path(refIds, nodes, missing) || nodes.empty()) return handOut(2);
  double start[3];
  GetStartCoord_Interop(diagram, start);
  LocationInfo first = location(catalog, nodes[0]);
  along = distances(catalog, nodes, distance({0, 0, start[0], start[1], start[2]}, {0, 0, first.x, first.y, first.z}));
  values.resize(nodes.size());
  for (size_t i = 0; i < nodes.size(); i++)
    if (!result->at(nodes[i], values[i])) return handOut(3);
  return handOut(0);
}

EXPORT int LoadPolyflowAdaptedMesh_Interop(Catalog* catalog, uint32_t refRegionId, uint32_t refGeomId, const char16_t*,
                                           const char16_t* resultFileName, const char16_t* geomFileName, const char16_t*, BSTR* error)
{
  *error = nullptr;
  ResultFile file;
  if (!readFile(resultFileName, file, error)) return 0;
  std::vector<uint32_t> nodes;
  for (const auto& node : file.nodes)
    if (node.body == refGeomId)
    {
      catalog->addNode(node);
      nodes.push_back(node.id);
    }
  if (nodes.empty()) return 0;
  catalog->regions[refRegionId] = nodes;
  catalog->adapted[{fromBstr(resultFileName), fromBstr(geomFileName)}].push_back(refRegionId);
  return 1;
}

EXPORT void ResetPolyflowMeshes_Interop(Catalog* catalog, const char16_t* resultFileName, const char16_t* geomFileName, BSTR* error)
{
  *error = nullptr;
  auto loaded = catalog->adapted.find({fromBstr(resultFileName), fromBstr(geomFileName)});
  if (loaded == catalog->adapted.end()) return;
  for (uint32_t refId : loaded->second) catalog->regions.erase(refId);
  catalog->adapted.erase(loaded);
}

EXPORT int BeginPostDuringSolve_Interop()
{
  if (!post.open || post.duringSolve) return 0;
  post.duringSolve = true;
  return 1;
}

EXPORT void EndPostDuringSolve_Interop()
{
  post.duringSolve = false;
}
