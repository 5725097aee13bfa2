# Builds the native stand-ins, every C# project and runs the tests; see README.md.
BIN := $(CURDIR)/bin
XUNIT := $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
NATIVE := $(wildcard stubs/*/Makefile)

.PHONY: all native build test clean

all: build

native:
	@mkdir -p $(BIN)
	@for m in $(NATIVE); do $(MAKE) -C $$(dirname $$m) OUT=$(BIN) || exit 1; done

build: native
	dotnet build welbeRo.slnx -nologo -v q

# Each test assembly runs in a process of its own (Mono does not survive a second assembly's
# AppDomain next to the simulated devices); the runners' totals are summed into one closing line
# "N passed, N failed, N skipped".
test: build
	@rm -f $(BIN)/test.log; rc=0; \
	for t in $(wildcard $(BIN)/*.Tests.dll); do \
	  MONO_IOMAP=all xvfb-run -a mono $(XUNIT) $$t -noshadow -parallel none > $(BIN)/test.one.log 2>&1 || rc=1; \
	  cat $(BIN)/test.one.log; cat $(BIN)/test.one.log >> $(BIN)/test.log; \
	done; \
	awk -F'[:,] *' '/^ +[^ ]+ +Total:/ { t += $$2; e += $$4; f += $$6; s += $$8 } \
	  END { printf "%d passed, %d failed, %d skipped\n", t - e - f - s, e + f, s }' $(BIN)/test.log; \
	exit $$rc

clean:
	rm -rf $(BIN) */obj */*/obj */*/*/obj
