// Native stand-in for the host's display-geometry engine (MelmedexPostTessellation): cuts of the
// mesh of the region catalog, iso-surface regions and topology shapes written to ASCII STL, limited
// to the active bodies and the scope bodies.
#include "engine.h"
#include <algorithm>
#include <cmath>
#include <fstream>
#include <limits>
#include <set>

namespace
{
enum Code
{
  Success,
  InvalidInput,
  NoIntersection
};

struct IsoSurfaceOutData
{
  int32_t numberOfSurfaces, numberOfNodes;
};

struct ShapeOutData
{
  int32_t numberOfNodes, numberOfFaces;
};

struct Engine
{
  Catalog* catalog = nullptr;
  std::vector<uint64_t> activeBodies;

  bool allowed(const Node& node, const std::vector<uint64_t>& scopeBodies) const
  {
    auto in = [&](const std::vector<uint64_t>& bodies) {
      return bodies.empty() || std::find(bodies.begin(), bodies.end(), node.body) != bodies.end();
    };
    return in(activeBodies) && in(scopeBodies);
  }

  // Region refId: the allowed nodes that `keep` takes (in mesh order); NoIntersection when none.
  template <class Keep> int cut(uint32_t refId, const std::vector<uint64_t>& scopeBodies, Keep keep)
  {
    std::vector<uint32_t> nodes;
    for (const auto& node : catalog->nodes)
      if (allowed(node, scopeBodies) && keep(node)) nodes.push_back(node.id);
    if (nodes.empty()) return NoIntersection;
    catalog->regions[refId] = nodes;
    return Success;
  }
};

typedef std::array<double, 3> Vec;

Vec sub(const Vec& a, const Vec& b) { return {a[0] - b[0], a[1] - b[1], a[2] - b[2]}; }
double dot(const Vec& a, const Vec& b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
double norm(const Vec& a) { return std::sqrt(dot(a, a)); }
Vec cross(const Vec& a, const Vec& b) { return {a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0]}; }
Vec at(const Node& node) { return {node.x, node.y, node.z}; }

// The values of result `type` on `set` (or, given a time, on the set nearest it) of the file, by
// node id; false when the file or the result can't be had.
bool nodeValues(const char* fileName, int set, const char* type, std::map<uint32_t, double>& values, const double* time = nullptr)
{
  ResultFile file;
  std::string error;
  if (!readResultFile(fileName, file, error)) return false;
  double nearest = std::numeric_limits<double>::infinity();
  for (const auto& record : time ? file.sets : std::vector<SetRecord>())
    if (std::fabs(record.time - *time) < nearest) nearest = std::fabs(record.time - *time), set = record.set;
  const ResultRecord* record = file.find(set, type);
  if (!record) return false;
  for (size_t i = 0; i < file.nodes.size(); i++) values[file.nodes[i].id] = record->values[i];
  return true;
}

// The faces of the mesh whose three nodes `inside` takes.
template <class Inside> std::vector<Face> facesWithin(const Catalog* catalog, Inside inside)
{
  std::vector<Face> faces;
  for (const auto& face : catalog->faces)
    if (inside(face[0]) && inside(face[1]) && inside(face[2])) faces.push_back(face);
  return faces;
}

void writeSolid(std::ofstream& out, const char* name, const Catalog* catalog, const std::vector<Face>& faces)
{
  out << "solid " << name << "\n";
  for (const auto& face : faces)
  {
    Vec a = at(*catalog->node(face[0])), b = at(*catalog->node(face[1])), c = at(*catalog->node(face[2]));
    Vec normal = cross(sub(b, a), sub(c, a));
    double length = norm(normal);
    if (length > 0)
      for (double& component : normal) component /= length;
    out << "  facet normal " << normal[0] << " " << normal[1] << " " << normal[2] << "\n    outer loop\n";
    for (const Vec& vertex : {a, b, c}) out << "      vertex " << vertex[0] << " " << vertex[1] << " " << vertex[2] << "\n";
    out << "    endloop\n  endfacet\n";
  }
  out << "endsolid " << name << "\n";
}
}

EXPORT Engine* PostTessellation_Create() { return new Engine(); }

EXPORT void PostTessellation_Delete(Engine* engine) { delete engine; }

EXPORT void PostTessellation_SetRegionCatalog(Engine* engine, Catalog* catalog) { engine->catalog = catalog; }

EXPORT void PostTessellation_SetActiveBodies(Engine* engine, ListRef* bodies) { engine->activeBodies = readList<uint64_t>(bodies); }

EXPORT void PostTessellation_Reset(Engine* engine, uint32_t refId)
{
  if (engine->catalog) engine->catalog->regions.erase(refId);
}

// shape: 0 point, 1 line (pnt1 to pnt2), 2 plane (origin, normal), 3 circle (center, normal,
// radius), 4 sphere (center, radius), 5 cylinder (axis pnt1 to pnt2, radius).
EXPORT int PostTessellation_Cut(Engine* engine, uint32_t refId, int shape, const double* pnt1, const double* pnt2, double radius,
                                ListRef* scopeBodies)
{
  Catalog* catalog = engine->catalog;
  if (!catalog) return InvalidInput;
  auto scope = readList<uint64_t>(scopeBodies);
  // The plane's and the circle's pnt2 is their normal; the line's and the cylinder's, an end point.
  Vec p{pnt1[0], pnt1[1], pnt1[2]}, q{pnt2[0], pnt2[1], pnt2[2]}, axis = shape == 2 || shape == 3 ? q : sub(q, p);
  double length = norm(axis);
  if ((shape == 1 || shape == 2 || shape == 3 || shape == 5) && length == 0) return InvalidInput;
  if (shape >= 3 && radius <= 0) return InvalidInput;
  Vec low{1e300, 1e300, 1e300}, high{-1e300, -1e300, -1e300};
  for (const auto& node : catalog->nodes)
    for (int k = 0; k < 3; k++) low[k] = std::min(low[k], at(node)[k]), high[k] = std::max(high[k], at(node)[k]);
  double tolerance = catalog->nodes.empty() ? 0 : 1e-6 * norm(sub(high, low));
  Vec unit = length > 0 ? Vec{axis[0] / length, axis[1] / length, axis[2] / length} : axis;
  auto offPlane = [&](const Node& node) { return std::fabs(dot(sub(at(node), p), unit)); };
  // Along the axis from pnt1 (in its length) and away from it.
  auto along = [&](const Node& node) { return dot(sub(at(node), p), unit); };
  auto aside = [&](const Node& node) { return norm(cross(sub(at(node), p), unit)); };
  switch (shape)
  {
  case 0:
  {
    const Node* nearest = nullptr;
    for (const auto& node : catalog->nodes)
      if (engine->allowed(node, scope) && (!nearest || norm(sub(at(node), p)) < norm(sub(at(*nearest), p)))) nearest = &node;
    if (!nearest) return NoIntersection;
    catalog->regions[refId] = {nearest->id};
    return Success;
  }
  case 1:
  {
    int code = engine->cut(refId, scope, [&](const Node& node) {
      return aside(node) <= tolerance && along(node) >= -tolerance && along(node) <= length + tolerance;
    });
    if (code == Success)
    {
      auto& nodes = catalog->regions[refId];
      std::stable_sort(nodes.begin(), nodes.end(), [&](uint32_t a, uint32_t b) { return along(*catalog->node(a)) < along(*catalog->node(b)); });
    }
    return code;
  }
  case 2:
    return engine->cut(refId, scope, [&](const Node& node) { return offPlane(node) <= tolerance; });
  case 3:
    return engine->cut(refId, scope, [&](const Node& node) {
      return offPlane(node) <= tolerance && norm(sub(at(node), p)) <= radius + tolerance;
    });
  case 4:
    return engine->cut(refId, scope, [&](const Node& node) { return norm(sub(at(node), p)) <= radius + tolerance; });
  case 5:
    return engine->cut(refId, scope, [&](const Node& node) {
      return aside(node) <= radius + tolerance && along(node) >= -tolerance && along(node) <= length + tolerance;
    });
  }
  return InvalidInput;
}

EXPORT int PostTessellation_CreateIsoSurfaceRegion(Engine* engine, uint32_t refId, const char* expr, int setOrTime, int set, double time,
                                                   int isoSurfaceMethod, int numIsoSurface, ListRef* inputIsoValues, const char* fileName,
                                                   ListRef* isoScopeBodies, IsoSurfaceOutData* outData, NativeList** actualIsoValues)
{
  *outData = IsoSurfaceOutData{0, 0};
  std::vector<double> isoValues;
  *actualIsoValues = nullptr;
  Catalog* catalog = engine->catalog;
  std::map<uint32_t, double> values;
  auto scope = readList<uint64_t>(isoScopeBodies);
  if (!catalog || !nodeValues(fileName, set, expr, values, setOrTime == 1 ? &time : nullptr))
  {
    *actualIsoValues = makeList(isoValues);
    return InvalidInput;
  }
  auto inside = [&](uint32_t id) {
    const Node* node = catalog->node(id);
    return node && values.count(id) && engine->allowed(*node, scope);
  };
  if (isoSurfaceMethod == 0)
  {
    double low = std::numeric_limits<double>::max(), high = -low;
    for (const auto& node : catalog->nodes)
      if (inside(node.id)) low = std::min(low, values[node.id]), high = std::max(high, values[node.id]);
    for (int i = 1; i <= numIsoSurface && low <= high; i++) isoValues.push_back(low + (high - low) * i / (numIsoSurface + 1));
  }
  else
    isoValues = readList<double>(inputIsoValues);
  *actualIsoValues = makeList(isoValues);
  if (isoValues.empty()) return InvalidInput;
  std::set<uint32_t> crossed;
  const auto faces = facesWithin(catalog, inside);
  for (double iso : isoValues)
  {
    bool any = false;
    for (const auto& face : faces)
    {
      double low = std::min({values[face[0]], values[face[1]], values[face[2]]});
      double high = std::max({values[face[0]], values[face[1]], values[face[2]]});
      if (low < high && low <= iso && iso <= high) crossed.insert(face.begin(), face.end()), any = true;
    }
    outData->numberOfSurfaces += any;
  }
  if (crossed.empty()) return NoIntersection;
  auto& region = catalog->regions[refId];
  region.clear();
  for (const auto& node : catalog->nodes)
    if (crossed.count(node.id)) region.push_back(node.id);
  outData->numberOfNodes = int32_t(region.size());
  return Success;
}

EXPORT int PostTessellation_EvaluateShape(Engine* engine, const char* resultName, uint32_t refId, int set, double densityIsoValue,
                                          const char* fileName, ListRef* scopeBodies, ShapeOutData* outData)
{
  *outData = ShapeOutData{0, 0};
  std::map<uint32_t, double> values;
  if (!engine->catalog || !nodeValues(fileName, set, resultName, values)) return InvalidInput;
  auto scope = readList<uint64_t>(scopeBodies);
  int code = engine->cut(refId, scope, [&](const Node& node) { return values.count(node.id) && values[node.id] >= densityIsoValue; });
  if (code != Success) return code;
  const auto& region = engine->catalog->regions[refId];
  std::set<uint32_t> kept(region.begin(), region.end());
  outData->numberOfNodes = int32_t(region.size());
  outData->numberOfFaces = int32_t(facesWithin(engine->catalog, [&](uint32_t id) { return kept.count(id) > 0; }).size());
  return Success;
}

// Keeps the part of region refId connected through faces to the start node (or, with no start
// node, to the nodes of face startElementId, counted from 1).
EXPORT int PostTessellation_SmoothShape(Engine* engine, uint32_t refId, uint32_t startNodeId, uint32_t startElementId)
{
  Catalog* catalog = engine->catalog;
  if (!catalog || !catalog->regions.count(refId)) return InvalidInput;
  auto& region = catalog->regions[refId];
  std::set<uint32_t> shape(region.begin(), region.end());
  auto faces = facesWithin(catalog, [&](uint32_t id) { return shape.count(id) > 0; });
  std::set<uint32_t> reached;
  if (startNodeId != 0)
    reached.insert(startNodeId);
  else if (startElementId >= 1 && startElementId <= catalog->faces.size())
    reached.insert(catalog->faces[startElementId - 1].begin(), catalog->faces[startElementId - 1].end());
  for (uint32_t id : reached)
    if (!shape.count(id)) return InvalidInput;
  if (reached.empty()) return InvalidInput;
  for (bool grew = true; grew;)
  {
    grew = false;
    for (const auto& face : faces)
      if (reached.count(face[0]) || reached.count(face[1]) || reached.count(face[2]))
        for (uint32_t id : face) grew |= reached.insert(id).second;
  }
  region.erase(std::remove_if(region.begin(), region.end(), [&](uint32_t id) { return !reached.count(id); }), region.end());
  return Success;
}

EXPORT int PostTessellation_ExportShapeToStl(Engine* engine, const char* resultName, int set, double inputDensity, int separateProtected,
                                             uint32_t protectedBodyId, const char* fileName, ListRef* scopeBodies, const char* stlFilePath,
                                             int32_t* numberOfSolids, uint32_t* trianglesPerSolid)
{
  *numberOfSolids = 0;
  Catalog* catalog = engine->catalog;
  std::map<uint32_t, double> values;
  if (!catalog || !nodeValues(fileName, set, resultName, values)) return 0;
  auto scope = readList<uint64_t>(scopeBodies);
  auto isProtected = [&](uint32_t id) { return catalog->node(id) && catalog->node(id)->body == protectedBodyId; };
  auto kept = [&](uint32_t id) {
    const Node* node = catalog->node(id);
    return node && (isProtected(id) || (engine->allowed(*node, scope) && values.count(id) && values[id] >= inputDensity));
  };
  auto faces = facesWithin(catalog, kept);
  if (faces.empty()) return 0;
  std::vector<Face> shape, protectedFaces;
  for (const auto& face : faces)
    (separateProtected && isProtected(face[0]) && isProtected(face[1]) && isProtected(face[2]) ? protectedFaces : shape).push_back(face);
  std::ofstream out(stlFilePath);
  if (!out) return 0;
  writeSolid(out, "shape", catalog, shape);
  trianglesPerSolid[0] = uint32_t(shape.size());
  *numberOfSolids = 1;
  if (separateProtected)
  {
    writeSolid(out, "protected", catalog, protectedFaces);
    trianglesPerSolid[1] = uint32_t(protectedFaces.size());
    *numberOfSolids = 2;
  }
  out.close();
  return out.good();
}
