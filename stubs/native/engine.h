// Native stand-in for the host's post-processing engine, Melmedex.ASMPost.Controller.dll (the real
// engine can't be had here). Shared pieces: Mono's BSTR layout, COM-style lists both ways, the
// region catalog and the plain text result file of the stand-in (format in README.md).
#pragma once
#include <array>
#include <atomic>
#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <deque>
#include <map>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

typedef char16_t* BSTR;

// A BSTR as Mono frees it: a 4-byte byte length in front of UTF-16 text.
BSTR makeBstr(const std::string& utf8);
// Text of a BSTR argument (UTF-16) as UTF-8.
std::string fromBstr(const char16_t* text);
// Sets an out error text (NULL means no error).
inline void fail(BSTR* error, const std::string& message) { if (error) *error = makeBstr(message); }

// A COM-style list handed to managed code: QueryInterface, AddRef, Release, Count, Item.
struct NativeList
{
  const void* const* vtable;
  std::atomic<int> references{1};
  size_t elementSize = 0;
  std::vector<unsigned char> bytes;
  std::vector<char> missing;
  std::deque<std::string> texts;
  bool isText = false;
  NativeList();
};

template <class T> NativeList* makeList(const std::vector<T>& values)
{
  auto* list = new NativeList();
  list->elementSize = sizeof(T);
  list->bytes.resize(values.size() * sizeof(T));
  if (!values.empty()) memcpy(list->bytes.data(), values.data(), list->bytes.size());
  list->missing.assign(values.size(), 0);
  return list;
}
NativeList* makeOptionalList(const std::vector<double>& values, const std::vector<char>& missing);
NativeList* makeTextList(const std::vector<std::string>& texts);
// A list of structs of two UTF-8 text pointers (WBRepositoryError).
NativeList* makeTextPairList(const std::vector<std::pair<std::string, std::string>>& pairs);

// A COM-style list that managed code hands in (Count at slot 3, Item at slot 4).
struct ListRef
{
  struct Table
  {
    void* queryInterface;
    void* addRef;
    void* release;
    int (*count)(ListRef*);
    void* (*item)(ListRef*, int);
  }* vtable;
};

template <class T> std::vector<T> readList(ListRef* list)
{
  std::vector<T> values;
  if (!list) return values;
  int count = list->vtable->count(list);
  for (int i = 0; i < count; i++)
  {
    void* item = list->vtable->item(list, i);
    values.push_back(item ? *static_cast<T*>(item) : T());
  }
  return values;
}

struct Node
{
  uint32_t id;
  uint32_t body;
  double x, y, z;
};

typedef std::array<uint32_t, 3> Face;

// Nodes, found by id, and surface triangles: the mesh of a catalog and of a result file.
struct Mesh
{
  std::vector<Node> nodes;
  std::map<uint32_t, size_t> index;
  std::vector<Face> faces;
  void addNode(const Node& node);
  const Node* node(uint32_t id) const;
};

// The host's region catalog: a mesh and regions, each an ordered list of node ids.
struct Catalog : Mesh
{
  std::map<uint32_t, std::vector<uint32_t>> regions;
  std::map<std::pair<std::string, std::string>, std::vector<uint32_t>> adapted;
  // Nodes of the regions in order, a node shared by the end of one and the start of the next
  // once; false when a region is missing.
  bool path(const std::vector<uint32_t>& refIds, std::vector<uint32_t>& nodeIds, std::string& missing) const;
};

double distance(const Node& a, const Node& b);

struct SetRecord
{
  int set, step, substep;
  double time;
};

struct ResultRecord
{
  int set;
  std::string type;
  std::vector<double> values;
};

// The stand-in's plain text result file.
struct ResultFile : Mesh
{
  std::vector<SetRecord> sets;
  std::vector<ResultRecord> results;
  const ResultRecord* find(int set, const std::string& type) const;
  bool value(const ResultRecord& record, uint32_t node, double& value) const;
};

// Reads a result file; false with an error text naming the path when it can't be read or parsed.
bool readResultFile(const std::string& path, ResultFile& file, std::string& error);

// A result-definition extension's settings, held in the native definition.
struct Extension
{
  int kind;
  std::map<std::string, double> numbers;
  std::map<std::string, std::vector<double>> lists;
  std::vector<uint64_t> ids;
  uint64_t regionId = 0;
  std::vector<std::array<double, 2>> events;
  std::vector<std::array<double, 2>> sectionNodes;
  std::vector<std::array<int, 9>> sectionCells;
};

enum ExtensionKind
{
  FatigueKind, CycleCountingKind, LinearizedKind, MomentReactionKind, ShearMomentKind,
  PsdInputKind, SectionKind, StrainLifeKind, SNCurveKind, MaterialKind
};

// Exports of extensions that the engine reads.
EXPORT int GetLinearizeResult_Interop(Extension* definition);
EXPORT void GetStartCoord_Interop(Extension* definition, double* value);
EXPORT int GetLoadType_Interop(Extension* definition);
